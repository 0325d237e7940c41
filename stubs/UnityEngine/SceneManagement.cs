// Stand-in for the engine's UnityEngine.SceneManagement. A scene is built by the host's builder
// (Engine.Scenes[name]); objects created while it runs belong to that scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        static int nextHandle;
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly int handle = ++nextHandle;
        internal bool loaded = true;
        internal SceneData(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    /// <summary>
    /// Unity's Scene also exposes buildIndex, isLoaded and path, and has == and != operators. This
    /// stub gives only name and handle, so scenes must be compared with Equals.
    /// </summary>
    public struct Scene : IEquatable<Scene>
    {
        readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data == null ? null : data.name; } }
        public int handle { get { return data == null ? 0 : data.handle; } }
        public bool Equals(Scene other) { return data == other.data; }
        public override bool Equals(object o) { return o is Scene && Equals((Scene)o); }
        public override int GetHashCode() { return handle; }
    }

    /// <summary>
    /// Unity's SceneManager also has the sceneLoaded and activeSceneChanged events,
    /// UnloadSceneAsync and a one-argument LoadSceneAsync. This stub has none of them.
    /// </summary>
    public static class SceneManager
    {
        sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
            public int frame;
        }

        static readonly List<PendingLoad> pending = new List<PendingLoad>();

        public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

        // The stand-in loads at once (the engine finishes a LoadScene call at the next frame).
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) return;
            Load(sceneName, mode);
        }

        // Completed on a following frame (at its start); allowSceneActivation=false holds it at 0.9.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName)) return null;
            AsyncOperation op = new AsyncOperation();
            // In Unity progress climbs from 0 while the scene loads. Here it reads 0.9 from the
            // moment the call returns.
            op.progress = 0.9f;
            pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = op, frame = Time.frameCount });
            return op;
        }

        static bool Known(string sceneName)
        {
            if (sceneName != null && Engine.Scenes.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        static int IndexOf(string sceneName)
        {
            int i = 0;
            foreach (string key in Engine.Scenes.Keys) { if (key == sceneName) return i; i++; }
            return -1;
        }

        // Single: every object not kept by DontDestroyOnLoad goes, then the builder runs.
        static void Load(string sceneName, LoadSceneMode mode)
        {
            SceneData scene = new SceneData(sceneName, IndexOf(sceneName));
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in Engine.loadedScenes.ToArray()) Unload(old);
                Engine.loadedScenes.Clear();
                Engine.ActiveScene = scene;
                Time.MarkLevelLoad();
            }
            Engine.loadedScenes.Add(scene);
            SceneData previous = Engine.buildingScene;
            List<Component> savedLoading = Engine.loading;
            List<Component> added = new List<Component>();
            Engine.buildingScene = scene;
            Engine.loading = added;
            Engine.suspended++;
            try { Engine.Scenes[sceneName](); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                Engine.suspended--;
                Engine.loading = savedLoading;
                Engine.buildingScene = previous;
            }
            // As the engine awakes a scene only once all of it is loaded.
            Serializer.FinishScene(added);
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.sceneData == scene && go.transform.parent == null) Engine.DestroyNow(go);
            scene.loaded = false;
            Engine.loadedScenes.Remove(scene);
            if (Engine.ActiveScene == scene && Engine.loadedScenes.Count > 0) Engine.ActiveScene = Engine.loadedScenes[0];
        }

        internal static void RunPendingLoads()
        {
            foreach (PendingLoad p in pending.ToArray())
            {
                if (p.frame >= Time.frameCount || !p.operation.allowSceneActivation) continue;
                pending.Remove(p);
                Load(p.name, p.mode);
                p.operation.Complete();
            }
        }

        internal static void ResetState() { pending.Clear(); }
    }
}
