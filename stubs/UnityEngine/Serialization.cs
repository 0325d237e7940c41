// Stand-in for the engine's serialization work that the missing scenes and prefabs would have done:
// filling serialized references when a component is made, adding components,
// and Instantiate's hierarchy clone with references remapped to the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // FieldInfo.IsNotSerialized: the [NonSerialized] rule of the engine

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's serializer: a field counts as serialized when it is public or
    /// [SerializeField], not static, readonly, const or [NonSerialized], and of a serializable
    /// type. Unlike the engine, which leaves an unassigned reference null, Fill gives each null
    /// serialized field of a game type a value: an empty string, array or list, a descendant
    /// GameObject or component named after the field, a loaded or new ScriptableObject, or a blank
    /// placeholder asset. Scene builders' components are recorded in Engine.loading, then filled
    /// and awoken by FinishScene. Instantiate mirrors the hierarchy into an original-to-clone map,
    /// then copies fields through it so references inside the tree point to the clones.
    /// </summary>
    internal static class Serializer
    {
        /// <summary>
        /// Nesting stops at eight levels here, while the engine's own serialization depth limit is
        /// ten.
        /// </summary>
        internal const int MaxDepth = 8;
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Components being filled, outermost first: a field of a type found here reuses it (no cycle).
        internal sealed class FillContext
        {
            internal readonly List<Component> chain = new List<Component>();
            internal readonly List<Behaviour> created = new List<Behaviour>();
            internal bool plainOnly;   // only strings, arrays, lists, [Serializable] classes; no object references
        }

        // ---- types ----

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (typeCache)
            {
                Type found;
                if (typeCache.TryGetValue(name, out found)) return found;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = a.GetType(name, false);
                    if (found != null) break;
                }
                if (found == null)
                {
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        foreach (Type t in TypesOf(a))
                            if (t.Name == name && !t.IsDefined(typeof(CompilerGeneratedAttribute), false)) { found = t; break; }
                        if (found != null) break;
                    }
                }
                if (found != null) typeCache[name] = found;
                return found;
            }
        }

        internal static IEnumerable<Type> TypesOf(Assembly a)
        {
            Type[] types;
            try { types = a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            foreach (Type t in types) if (t != null) yield return t;
        }

        static bool IsCoreBase(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component)
                || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        static bool IsEngineType(Type t) { return t.Assembly == EngineAssembly; }

        // Engine component types the scene would have held: GetComponent adds them when absent.
        internal static bool IsAutoAddType(Type t)
        {
            return IsEngineType(t) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
                && !IsCoreBase(t) && t != typeof(Transform) && t != typeof(RectTransform);
        }

        // For an abstract engine type (Graphic, Texture, ...) the first concrete engine subclass by name.
        static readonly Dictionary<Type, Type> concreteCache = new Dictionary<Type, Type>();
        static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (!IsEngineType(t)) return null;
            lock (concreteCache)
            {
                Type found;
                if (concreteCache.TryGetValue(t, out found)) return found;
                foreach (Type c in TypesOf(EngineAssembly))
                    if (!c.IsAbstract && c.IsPublic && t.IsAssignableFrom(c) && (found == null || string.CompareOrdinal(c.Name, found.Name) < 0)) found = c;
                concreteCache[t] = found;
                return found;
            }
        }

        // ---- the engine's serialization rules ----

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // The fields the engine serializes, base classes first; engine-declared ones included when asked.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                FieldInfo[] result;
                if (fieldCache.TryGetValue(type, out result)) return result;
                List<FieldInfo> list = new List<FieldInfo>();
                List<Type> chain = new List<Type>();
                for (Type t = type; !IsCoreBase(t); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(Declared))
                        if (IsSerializedField(f)) list.Add(f);
                result = list.ToArray();
                fieldCache[type] = result;
                return result;
            }
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (UnityJsonResolver.IsList(t))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
        }

        internal static string FieldName(FieldInfo f)
        {
            string n = f.Name;
            if (n.StartsWith("<") && n.Contains(">k__BackingField")) n = n.Substring(1, n.IndexOf('>') - 1);
            return n;
        }

        // ---- AddComponent and the fill ----

        internal static Component CreateRaw(GameObject go, Type type)
        {
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour) Engine.Register((MonoBehaviour)c);
            return c;
        }

        // AddComponent called by code (ctx == null): at run time the engine leaves the serialized
        // references as they are and sends Awake/OnEnable at once if the object is active; while a scene
        // builder runs, the component is filled and awoken after the builder returns (FinishScene).
        // With a ctx (made by the fill): created and filled at once, awoken by whoever runs the fill.
        internal static Component AddComponent(GameObject go, Type type, FillContext ctx, int depth)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || IsCoreBase(type))
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            Component c = CreateRaw(go, type);
            if (c == null) return null;
            if (ctx == null)
            {
                if (Engine.loading != null && !go.isAsset)
                {
                    // In a scene builder: the plain serialized data exists at once (the builder may set
                    // nested fields); the references are filled after the builder returns.
                    Engine.loading.Add(c);
                    FillContext plain = new FillContext { plainOnly = true };
                    plain.chain.Add(c);
                    Fill(c, go, plain, depth, null);
                }
                else if (c is Behaviour) Engine.RefreshComponent((Behaviour)c);
                return c;
            }
            ctx.chain.Add(c);
            try { Fill(c, go, ctx, depth, null); }
            finally { ctx.chain.RemoveAt(ctx.chain.Count - 1); }
            if (c is Behaviour) ctx.created.Add((Behaviour)c);
            return c;
        }

        // After a scene builder: fill the components it added (creation order), then Awake/OnEnable
        // them and the ones the fill made, then bring the rest of the loaded objects up to date.
        internal static void FinishScene(List<Component> added)
        {
            FillContext ctx = new FillContext();
            foreach (Component c in added)
            {
                if (c.destroyed || c.go == null || c.go.destroyed) continue;
                ctx.chain.Add(c);
                try { Fill(c, c.go, ctx, 0, null); }
                catch (Exception e) { Debug.LogException(e); }
                finally { ctx.chain.Clear(); }
            }
            foreach (Component c in added) if (c is Behaviour) Engine.RefreshComponent((Behaviour)c);
            foreach (Behaviour b in ctx.created.ToArray()) Engine.RefreshComponent(b);
            foreach (GameObject go in Engine.SceneObjects(true))
                if (go.transform.parent == null) Engine.RefreshSubtree(go);
        }

        // Fills each serialized field (declared by a game type) that is null, as a scene would have it.
        internal static void Fill(object target, GameObject owner, FillContext ctx, int depth, HashSet<string> skip)
        {
            if (target == null || depth > MaxDepth) return;
            if (ctx == null) ctx = new FillContext();
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (IsEngineType(f.DeclaringType)) continue;
                if (skip != null && skip.Contains(f.Name)) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (ft.IsValueType)
                {
                    if (!ft.IsPrimitive && !ft.IsEnum && !IsEngineType(ft) && depth < MaxDepth)
                    {
                        Fill(value, owner, ctx, depth + 1, null);
                        f.SetValue(target, value);
                    }
                    continue;
                }
                if (value != null)
                {
                    if (!(value is Object) && !(value is IEnumerable) && depth < MaxDepth) Fill(value, owner, ctx, depth + 1, null);
                    continue;
                }
                if (f.IsDefined(typeof(HideInInspector), false) && typeof(Object).IsAssignableFrom(ft)) continue; // the inspector cannot assign it
                object made = Make(ft, FieldName(f), owner, ctx, depth);
                if (made != null) f.SetValue(target, made);
            }
        }

        internal static object Make(Type ft, string name, GameObject owner, FillContext ctx, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ctx.plainOnly && typeof(Object).IsAssignableFrom(ft)) return null;
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (UnityJsonResolver.IsList(ft)) return Activator.CreateInstance(ft);
            if (ft == typeof(GameObject)) return ChildOf(owner, name);
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return ChildOf(owner, name).transform;
            if (typeof(Component).IsAssignableFrom(ft)) return MakeComponent(ft, name, owner, ctx, depth);
            if (typeof(ScriptableObject).IsAssignableFrom(ft)) return MakeScriptableObject(ft, name, ctx, depth);
            if (typeof(Object).IsAssignableFrom(ft)) return Placeholder(ft, name);
            if (depth >= MaxDepth || !IsSerializableType(ft, false)) return null;
            object instance = NewPlain(ft);
            if (instance != null) Fill(instance, owner, ctx, depth + 1, null);
            return instance;
        }

        internal static object NewPlain(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // The nearest descendant of `owner` named `name` (else a new active child of that name); with
        // no owner, a new asset object.
        internal static GameObject ChildOf(GameObject owner, string name)
        {
            if (owner == null) return new GameObject(name, true);
            GameObject found = FindDescendant(owner, name);
            if (found != null) return found;
            GameObject child = new GameObject(name, owner.isAsset);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        static GameObject FindDescendant(GameObject owner, string name)
        {
            Queue<Transform> queue = new Queue<Transform>(owner.rectTransform.children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.go.destroyed) continue;
                if (t.name == name) return t.go;
                foreach (Transform c in t.children) queue.Enqueue(c);
            }
            return null;
        }

        static Component MakeComponent(Type ft, string name, GameObject owner, FillContext ctx, int depth)
        {
            if (IsCoreBase(ft)) return null;
            foreach (Component c in ctx.chain) if (ft.IsInstanceOfType(c)) return c;
            Type concrete = Concrete(ft);
            if (concrete == null || depth >= MaxDepth) return null;
            // A descendant named after the field wins; else the owner's own component of that type
            // (as a scene links a sibling component); else a new child named after the field.
            if (owner != null && ft != typeof(Transform) && ft != typeof(RectTransform) && FindDescendant(owner, name) == null)
            {
                Component own = owner.FindComponent(ft);
                if (own != null) return own;
            }
            GameObject child = ChildOf(owner, name);
            Component existing = child.FindComponent(ft);
            if (existing != null) return existing;
            if (concrete == typeof(Transform) || concrete == typeof(RectTransform)) return child.transform;
            return AddComponent(child, concrete, ctx, depth + 1);
        }

        static ScriptableObject MakeScriptableObject(Type ft, string name, FillContext ctx, int depth)
        {
            if (ft.IsAbstract) return null;
            string path = Resources.DataPathFor(ft);
            if (path != null)
            {
                ScriptableObject loaded = Resources.Load(path, ft) as ScriptableObject;
                if (loaded != null) return loaded;
            }
            ScriptableObject so = ScriptableObject.CreateRaw(ft);
            so.name = name;
            Fill(so, null, ctx, depth + 1, null);
            so.SendAwake();
            return so;
        }

        // Blank sprite, material, sound, texture... named after the field (or the data's name).
        internal static Object Placeholder(Type ft, string name)
        {
            Type concrete = Concrete(ft);
            if (concrete == null) return null;
            try
            {
                Object o = (Object)Activator.CreateInstance(concrete, true);
                o.name = name;
                return o;
            }
            catch (Exception) { return null; }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && original is Component) src = ((Component)original).gameObject;
            if (src == null) return CloneLoose(original);

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = Mirror(src, map, true);
            clone.name = src.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);

            Transform ct = clone.rectTransform, st = src.rectTransform;
            if (parent != null && !worldSpace) ct.SetParent(parent, false);
            else
            {
                ct.localPosition = st.position;
                ct.localRotation = st.rotation;
                ct.localScale = st.lossyScale;
                if (parent != null) ct.SetParent(parent, true);
            }
            if (setPose) { ct.position = position; ct.rotation = rotation; }
            clone.activeSelfValue = src.activeSelfValue;
            Engine.RefreshSubtree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject Mirror(GameObject src, Dictionary<object, object> map, bool root)
        {
            GameObject g = new GameObject(src.name, false);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfValue = !root && src.activeSelfValue;
            g.rectTransform.CopyPoseFrom(src.rectTransform);
            g.rectTransform.CopyRectFrom(src.rectTransform);
            map[src] = g;
            map[src.rectTransform] = g.rectTransform;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = CreateRaw(g, c.GetType());
                if (copy == null) continue;
                map[c] = copy;
                if (c is Behaviour) ((Behaviour)copy).SetEnabledQuietly(((Behaviour)c).enabled);
            }
            foreach (Transform child in src.rectTransform.children.ToArray())
            {
                if (child.go.destroyed) continue;
                GameObject cg = Mirror(child.go, map, false);
                cg.rectTransform.SetParent(g.rectTransform, false);
            }
            return g;
        }

        static Object CloneLoose(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateRaw(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy.name = original.name + "(Clone)";
                ((ScriptableObject)copy).SendAwake();
                return copy;
            }
            copy = original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Game types: their serialized fields; engine types: all their fields (the engine copies its
        // own state). Delegates (runtime listeners) and readonly fields keep the constructed value.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); !IsCoreBase(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !IsSerializedField(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool skip;
                    object v = CopyValue(f.GetValue(src), map, depth, out skip);
                    if (!skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, out bool skip)
        {
            skip = false;
            if (v == null) return null;
            Object uo = v as Object;
            if (uo != null)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type vt = v.GetType();
            if (vt.IsValueType || v is string) return v;
            if (v is Delegate) { skip = true; return null; }
            if (depth > MaxDepth) return v;
            Array arr = v as Array;
            if (arr != null)
            {
                Type et = vt.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) { skip = true; return null; }
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { bool s; copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1, out s), i); }
                return copy;
            }
            if (UnityJsonResolver.IsList(vt))
            {
                if (typeof(Delegate).IsAssignableFrom(vt.GetGenericArguments()[0])) { skip = true; return null; }
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) { bool s; list.Add(CopyValue(e, map, depth + 1, out s)); }
                return list;
            }
            if (v is IDictionary && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                IDictionary d = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in (IDictionary)v) { bool s; d[e.Key] = CopyValue(e.Value, map, depth + 1, out s); }
                return d;
            }
            if (IsSerializableType(vt, false) || IsEngineType(vt))
            {
                object copy = NewPlain(vt);
                if (copy == null) return v;
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
