// Stand-in for the engine's Behaviour, MonoBehaviour and ScriptableObject. The lifecycle messages
// (Awake, OnEnable, Start, Update, ...) are sent by Engine.cs; coroutines run in Coroutines.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken, live, started, startQueued;

        // Enabling sends OnEnable (and Awake first if the object is active and it was never sent);
        // disabling sends OnDisable. Coroutines keep running, as in the engine.
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (go != null && !destroyed) Engine.RefreshComponent(this);
            }
        }
        public bool isActiveAndEnabled { get { return live; } }
        internal void SetEnabledQuietly(bool value) { enabledValue = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (go == null ? name : go.name) + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            if (routine == null) return null;
            if (!go.activeInHierarchy) return StartCoroutine(routine);
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Engine.StopCoroutine(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.root == routine) Engine.StopCoroutine(c);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.methodName == methodName) Engine.StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Engine.StopCoroutine(c);
        }

        // Invoke: calls the method by name after `time` seconds (scaled), as a coroutine would.
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (go == null || !go.activeInHierarchy) return;
            Engine.StartCoroutine(this, InvokeRoutine(methodName, time, repeatRate), "Invoke:" + methodName);
        }
        IEnumerator InvokeRoutine(string methodName, float time, float repeatRate)
        {
            if (time > 0) yield return new WaitForSeconds(time);
            else yield return null;
            while (true)
            {
                Engine.SendMessage(this, methodName, null);
                if (repeatRate < 0) yield break;
                yield return new WaitForSeconds(repeatRate);
            }
        }
        public void CancelInvoke() { foreach (Coroutine c in coroutines.ToArray()) if (c.methodName != null && c.methodName.StartsWith("Invoke:")) Engine.StopCoroutine(c); }
        public void CancelInvoke(string methodName) { StopCoroutine("Invoke:" + methodName); }
        public bool IsInvoking(string methodName)
        {
            foreach (Coroutine c in coroutines) if (c.methodName == "Invoke:" + methodName) return true;
            return false;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Serializer.FindType(className);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateRaw(type);
            if (so != null) so.SendAwake();
            return so;
        }
        internal static ScriptableObject CreateRaw(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
        // The engine sends Awake and OnEnable to a ScriptableObject when it is created or loaded.
        internal void SendAwake()
        {
            Engine.SendMessage(this, "Awake", null);
            Engine.SendMessage(this, "OnEnable", null);
        }
    }
}
