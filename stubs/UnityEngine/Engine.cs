// Stand-in for the engine's player loop. `UnityEngine.Engine` is the stand-in's own hook class (not
// an engine API): the host and the tests drive frames, scenes, keys and resets through it.
// It also holds the engine state: live objects, lifecycle messages, coroutine scheduling, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- hooks (contract) ----

        // Scene name -> builder of its root objects; SceneManager.LoadScene(Async) runs it.
        public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();

        // Set by Application.Quit.
        public static bool QuitRequested { get; set; }

        // Input.GetKeyDown(key) answers true during the next frame only.
        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        // Advance one frame: time, scene loads due, Start, Update, coroutines, LateUpdate, destroys.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            frameKeys.Clear();
            frameKeys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            SceneManager.RunPendingLoads();
            RunStarts();
            // Only Update and LateUpdate are sent each frame. Unlike Unity's loop, no FixedUpdate,
            // OnGUI or rendering message is ever sent here.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Send(mb, "Update");
            Networking.UnityWebRequest.PollAll();
            ResumeCoroutines();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Send(mb, "LateUpdate");
            RunDestroys();
            frameKeys.Clear();
        }

        // Destroys every object (no messages), unloads the scenes, clears time, keys, caches.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            pendingKeys.Clear();
            frameKeys.Clear();
            loadedScenes.Clear();
            ActiveScene = new SceneData("", -1);
            loadedScenes.Add(ActiveScene);
            DontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
            buildingScene = null;
            CreatingAssets = 0;
            QuitRequested = false;
            Time.ResetState();
            SceneManager.ResetState();
            Resources.ClearCache();
            Application.ResetState();
            Social.Reset();
            loading = null;
            suspended = 0;
            if (OnReset != null) OnReset();
        }

        // For the other stand-in files: run on Engine.Reset to clear their static state.
        internal static event Action OnReset;

        // ---- state ----
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData ActiveScene = new SceneData("", -1);
        internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
        internal static SceneData buildingScene;
        internal static int CreatingAssets;
        // While a scene builder runs: components it adds (filled and awoken after it returns), and
        // activation held back.
        internal static List<Component> loading;
        internal static int suspended;

        static Engine() { loadedScenes.Add(ActiveScene); }

        internal static SceneData SceneForNewObjects { get { return buildingScene ?? ActiveScene; } }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }

        // Active (or all) GameObjects of the loaded scenes, in creation order.
        internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || go.isAsset || go.sceneData == null || !go.sceneData.loaded) continue;
                if (includeInactive || go.activeInHierarchy) yield return go;
            }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive, bool firstOnly)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in SceneObjects(includeInactive)) yield return go;
                yield break;
            }
            foreach (GameObject go in SceneObjects(includeInactive))
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The engine finds messages by name on the class and its bases, private ones too.
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
                }
                if (found != null) break;
            }
            lock (methodCache) methodCache[key] = found;
            return found;
        }

        static object Send(object target, string name) { return SendMessage(target, name, null); }

        // Calls the message if the class has it; an exception is logged and the caller goes on.
        internal static object SendMessage(object target, string name, object arg)
        {
            MethodInfo m = null;
            if (arg != null) m = FindMethod(target.GetType(), name, 1);
            if (m == null) m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target as Object);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e, target as Object);
            }
            return null;
        }

        // ---- activation ----

        // Brings every component under `go` to the state its activity asks for.
        internal static void RefreshSubtree(GameObject go)
        {
            if (go == null || go.destroyed || suspended > 0) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour) RefreshComponent((Behaviour)c);
            if (!go.activeInHierarchy)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour) StopAll((MonoBehaviour)c);
            foreach (Transform child in go.rectTransform.children.ToArray()) RefreshSubtree(child.go);
        }

        // Awake once when the object is first active; OnEnable/OnDisable as enabled&&active changes.
        internal static void RefreshComponent(Behaviour b)
        {
            GameObject go = b.go;
            if (b.destroyed || go == null || go.destroyed || suspended > 0) return;
            bool mono = b is MonoBehaviour;
            if (!go.isAsset && go.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                if (mono) Send(b, "Awake");
                if (b.destroyed || go.destroyed) return;
            }
            bool want = !go.isAsset && go.activeInHierarchy && b.enabled && b.awoken;
            if (want && !b.live)
            {
                b.live = true;
                if (mono)
                {
                    Send(b, "OnEnable");
                    if (!b.started && !b.startQueued) { b.startQueued = true; pendingStarts.Add(b); }
                }
            }
            else if (!want && b.live)
            {
                b.live = false;
                if (mono) Send(b, "OnDisable");
            }
        }

        static void RunStarts()
        {
            for (int guard = 0; pendingStarts.Count > 0 && guard < 100; guard++)
            {
                Behaviour[] list = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (Behaviour b in list)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.live) continue;
                    b.started = true;
                    IEnumerator routine = Send(b, "Start") as IEnumerator;
                    if (routine != null && !b.destroyed && b.go.activeInHierarchy) StartCoroutine((MonoBehaviour)b, routine);
                }
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = pendingDestroys.Count - 1; i >= 0; i--)
                {
                    if (pendingDestroys[i].Value <= Time.time)
                    {
                        due.Insert(0, pendingDestroys[i].Key);
                        pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0) return;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                    {
                        Behaviour b = c as Behaviour;
                        if (b != null && b.live && !b.destroyed)
                        {
                            b.live = false;
                            if (b is MonoBehaviour) Send(b, "OnDisable");
                        }
                        if (c is MonoBehaviour) StopAll((MonoBehaviour)c);
                    }
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c.destroyed) continue;
                        if (c is MonoBehaviour && ((Behaviour)c).awoken) Send(c, "OnDestroy");
                        c.destroyed = true;
                        if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
                    }
                Transform parent = go.rectTransform.parentValue;
                if (parent != null) parent.children.Remove(go.rectTransform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Behaviour b = comp as Behaviour;
                if (b != null && b.live)
                {
                    b.live = false;
                    if (b is MonoBehaviour) Send(b, "OnDisable");
                }
                if (comp is MonoBehaviour)
                {
                    StopAll((MonoBehaviour)comp);
                    if (((Behaviour)comp).awoken) Send(comp, "OnDestroy");
                    behaviours.Remove((MonoBehaviour)comp);
                }
                comp.destroyed = true;
                if (comp.go != null) comp.go.components.Remove(comp);
                return;
            }
            if (o is ScriptableObject)
            {
                Send(o, "OnDisable");
                Send(o, "OnDestroy");
            }
            o.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.rectTransform.children.ToArray()) CollectTree(c.go, into);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            c.owner.coroutines.Remove(c);
        }

        static void StopAll(MonoBehaviour mb)
        {
            if (mb.coroutines.Count == 0) return;
            foreach (Coroutine c in mb.coroutines.ToArray()) StopCoroutine(c);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                object current = null;
                try
                {
                    more = top.MoveNext();
                    if (more) current = top.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.owner);
                    Finish(c);
                    return;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                c.waitFrame = Time.frameCount;
                c.waitSeq = ++yieldCount;
                c.resumeTime = -1f;
                c.waitOperation = null;
                c.waitCoroutine = null;
                if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
                if (current is WaitForSeconds) { c.resumeTime = Time.time + ((WaitForSeconds)current).seconds; return; }
                if (current is Coroutine)
                {
                    Coroutine other = (Coroutine)current;
                    if (other.done) continue;
                    c.waitCoroutine = other;
                    return;
                }
                if (current is AsyncOperation) { c.waitOperation = (AsyncOperation)current; return; }
                return; // null, WaitForEndOfFrame, anything else: the next frame
            }
        }

        static void Finish(Coroutine c)
        {
            StopCoroutine(c);
            foreach (Coroutine w in coroutines.ToArray())
            {
                if (w.waitCoroutine != c || w.done) continue;
                w.waitCoroutine = null;
                if (OwnerRuns(w)) Step(w);
            }
        }

        static bool OwnerRuns(Coroutine c)
        {
            MonoBehaviour o = c.owner;
            return !o.destroyed && o.go != null && o.go.activeInHierarchy;
        }

        static long yieldCount;

        // As the engine, coroutines due in the same frame resume in the order they yielded.
        static void ResumeCoroutines()
        {
            Coroutine[] due = coroutines.ToArray();
            Array.Sort(due, (a, b) => a.waitSeq.CompareTo(b.waitSeq));
            foreach (Coroutine c in due)
            {
                if (c.done) continue;
                if (!OwnerRuns(c)) { StopCoroutine(c); continue; }
                if (c.waitCoroutine != null || Time.frameCount <= c.waitFrame) continue;
                if (c.resumeTime >= 0f && Time.time < c.resumeTime) continue;
                if (c.waitOperation != null)
                {
                    bool done;
                    try { done = c.waitOperation.isDone; }
                    catch (Exception e) { Debug.LogException(e, c.owner); done = true; }
                    if (!done) continue;
                }
                Step(c);
            }
        }

        // ---- application ----

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.awoken && !mb.destroyed && mb.go != null && !mb.go.isAsset) Send(mb, message);
        }
    }
}
