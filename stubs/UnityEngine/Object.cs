// Stand-in for the engine's UnityEngine.Object: the base of every engine object, with the engine's
// null semantics (a destroyed object compares equal to null), Destroy, Instantiate and the Find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        readonly int instanceId = ++nextId;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public override string ToString() { return this ? name + " (" + GetType().FullName + ")" : "null"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other)
        {
            if (other == null) return !this;
            Object o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        // Destroy: the object goes at the end of the current frame, or t seconds (scaled time) later.
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.isAsset) return;
            go.SetSceneRecursive(Engine.DontDestroyScene, false);
        }

        // Find calls: objects on active GameObjects of the loaded scenes (assets are not found).
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T), includeInactive, false)) found.Add((T)o);
            return found.ToArray();
        }
        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            foreach (Object o in Engine.FindAll(type, includeInactive, true)) return o;
            return null;
        }

        // Instantiate: clones a GameObject hierarchy (or a component's GameObject, or an asset) with
        // references into the cloned hierarchy pointing at the clones.
        public static Object Instantiate(Object original) { return Serializer.Instantiate(original, null, true, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Serializer.Instantiate(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
        }
        /// <summary>
        /// Unity also offers an Instantiate overload that takes a position, a rotation and a parent
        /// Transform. This stub has no such overload, so a clone placed by position and rotation
        /// always starts at the root.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serializer.Instantiate(original, null, true, true, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
    }
}
