// Stand-in for the engine's UnityEngine.GameObject: name, tag, layer, active state, components,
// and the tag searches. Every GameObject carries a RectTransform (it is also its Transform).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeSelfValue = true;
        internal SceneData sceneData;
        internal bool isAsset;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Engine.CreatingAssets > 0) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            sceneData = asset ? null : Engine.SceneForNewObjects;
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            Engine.Register(this);
        }

        public Transform transform { get { return rectTransform; } }
        public Scene scene { get { return new Scene(sceneData); } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag
        {
            get { return tagValue; }
            set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }
        /// <summary>
        /// Unity logs an error when the tag is not defined in the project and returns false; this
        /// stub only compares the strings, so an undefined tag just gives false.
        /// </summary>
        public bool CompareTag(string tag) { return tagValue == tag; }

        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = rectTransform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        // Activation runs Awake (first time), OnEnable / OnDisable on the affected components.
        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.RefreshSubtree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return rectTransform;
            return Serializer.AddComponent(this, componentType, null, 0);
        }

        // A component the object lacks: an engine component type is added (the scene would have held
        // it); a game component type answers null.
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// Unity's GetComponent never adds a component: it returns null for a missing component of
        /// any type, engine or game.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && !destroyed && Serializer.IsAutoAddType(type)) c = AddComponent(type);
            return c;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = FindInChildren(type, includeInactive);
            // Unity's GetComponentInChildren never adds a component either; it gives null when
            // nothing in the subtree has the type.
            if (c == null && !destroyed && Serializer.IsAutoAddType(type))
                c = FindComponent(type) ?? AddComponent(type);
            return c;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            foreach (Component c in Collect(typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = rectTransform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        Component FindInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = FindComponent(type);
            if (c != null) return c;
            foreach (Transform child in rectTransform.children.ToArray())
            {
                c = child.gameObject.FindInChildren(type, includeInactive);
                if (c != null) return c;
            }
            return null;
        }

        IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToArray()) if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in rectTransform.children.ToArray())
                foreach (Component c in child.gameObject.Collect(type, includeInactive)) yield return c;
        }

        // Scene membership follows the root: a child belongs to its parent's scene (or is an asset).
        internal void SetSceneRecursive(SceneData scene, bool asset)
        {
            sceneData = scene;
            isAsset = asset;
            foreach (Transform child in rectTransform.children) child.gameObject.SetSceneRecursive(scene, asset);
        }

        // Tag searches: active objects of the loaded scenes.
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException for an undefined tag.
            foreach (GameObject go in Engine.SceneObjects(false)) if (go.tagValue == tag) return go;
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.SendMessage((MonoBehaviour)c, methodName, value);
        }
    }
}
