// Stand-in for the engine's UnityEngine.Events (UnityAction, UnityEvent) and UnityEngine.EventSystems
// (UIBehaviour, EventSystem, BaseEventData, PointerEventData). Only runtime listeners exist (no scene-set
// persistent calls); a listener that throws is logged with Debug.LogException and the others still run.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a cloned object starts with none (as in the engine).
        [NonSerialized] List<Delegate> calls;

        internal void Add(Delegate d) { if (d == null) return; if (calls == null) calls = new List<Delegate>(); calls.Add(d); }
        internal void Remove(Delegate d) { if (calls != null && d != null) calls.RemoveAll(c => c.Equals(d)); }
        public void RemoveAllListeners() { if (calls != null) calls.Clear(); }

        internal void Run<TD>(Action<TD> call) where TD : Delegate
        {
            if (calls == null || calls.Count == 0) return;
            // Listeners added or removed while invoking take effect on the next Invoke.
            foreach (Delegate d in calls.ToArray())
            {
                try { call((TD)d); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { Run<UnityAction>(a => a()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Run<UnityAction<T0>>(a => a(arg0)); }
    }
}

namespace UnityEngine.EventSystems
{
    // Base of the UI components, as in the engine.
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject != null && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        public static EventSystem current { get { return s_Current ? s_Current : null; } set { s_Current = value; } }
        void OnEnable() { if (!s_Current) s_Current = this; }
        void OnDisable() { if (s_Current == this) s_Current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
    }
}
