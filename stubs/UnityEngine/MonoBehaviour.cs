// Stand-in for the engine's Behaviour, MonoBehaviour and ScriptableObject. The lifecycle messages
// (Awake, OnEnable, Start, Update, ...) are sent by Engine.cs; coroutines run in Coroutines.cs.
using System;
using System.Collections;
using System.Collections.Generic;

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
        internal void SetEnabledQuietly(bool value) { enabledValue = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || destroyed || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (go == null ? name : go.name) + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Engine.StopCoroutine(routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Engine.StopCoroutine(c);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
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
