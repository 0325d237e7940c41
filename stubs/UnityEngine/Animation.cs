// Stand-in for the engine's animation API: Animator (keeps the parameters set on it; with no controller asset
// no state or transition is ever reported and no StateMachineBehaviour is run), AnimatorStateInfo,
// AnimatorTransitionInfo, AnimatorControllerParameter, AnimationCurve/Keyframe (the engine's Hermite
// evaluation, clamped outside the keys) and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        /// <summary>
        /// Always false here; Unity compares the name with the layer's current state.
        /// </summary>
        public bool IsName(string name) { return false; }
    }

    public struct AnimatorTransitionInfo
    {
        /// <summary>
        /// Always false here; Unity compares it with the current transition's user name.
        /// </summary>
        public bool IsUserName(string name) { return false; }
    }

    public class Animator : Behaviour
    {
        sealed class Param { public AnimatorControllerParameterType type; public float f; public int i; public bool b; }
        readonly List<string> order = new List<string>();
        readonly Dictionary<string, Param> values = new Dictionary<string, Param>();

        Param Slot(string name, AnimatorControllerParameterType type)
        {
            Param p;
            // An unknown name is added here as a new parameter. In Unity the parameters come from
            // the controller, and an unknown name only logs a warning.
            if (!values.TryGetValue(name, out p)) { p = new Param(); values[name] = p; order.Add(name); }
            p.type = type;
            return p;
        }
        Param Find(string name) { Param p; return name != null && values.TryGetValue(name, out p) ? p : null; }

        public void SetTrigger(string name) { Slot(name, AnimatorControllerParameterType.Trigger).b = true; }
        public void SetBool(string name, bool value) { Slot(name, AnimatorControllerParameterType.Bool).b = value; }
        public void SetFloat(string name, float value) { Slot(name, AnimatorControllerParameterType.Float).f = value; }
        public void SetInteger(string name, int value) { Slot(name, AnimatorControllerParameterType.Int).i = value; }
        public bool GetBool(string name) { Param p = Find(name); return p != null && p.b; }
        public float GetFloat(string name) { Param p = Find(name); return p == null ? 0f : p.f; }

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new AnimatorControllerParameter[order.Count];
                for (int k = 0; k < order.Count; k++) list[k] = new AnimatorControllerParameter { name = order[k], type = values[order[k]].type };
                return list;
            }
        }

        /// <summary>
        /// A blank state here, since no controller runs; Unity reports the layer's current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        // Back to the default state: every parameter to its default value.
        public void Rebind() { foreach (Param p in values.Values) { p.b = false; p.f = 0f; p.i = 0; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
        public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
    }

    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;
        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];

        // No keys: 0. Before the first / after the last key: that key's value. Between keys: cubic Hermite
        // with the keys' tangents (a key made from time and value alone has flat tangents).
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k == null || k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
    }
}
