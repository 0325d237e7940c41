// Stand-in for the engine's UnityEngine.Resources. Assets are JSON files under
// AppContext.BaseDirectory/Resources, the fields the engine would serialize: a prefab file (its
// objects, each with the names of its components and its children) builds a
// GameObject asset; a data file fills a new instance of the asked (or file-named) ScriptableObject type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Resources also offers LoadAll, LoadAsync and UnloadUnusedAssets. This stub offers
    /// only the Load calls.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, string> index;   // relative path without .json, lower case -> file
        static readonly Dictionary<Type, string> dataPaths = new Dictionary<Type, string>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // Null when no file (or the file does not hold that type), as the engine answers.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Normalize(path);
            Object cached;
            if (cache.TryGetValue(key, out cached) && cached)
            {
                Object match = Match(cached, type);
                if (match != null || !(cached is ScriptableObject)) return match;
            }
            string file = FileFor(key);
            if (file == null) return null;
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(file)); }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot read " + file + ": " + e.Message);
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            Object result = null;
            JObject prefab = json["prefab"] as JObject;
            if (prefab != null) result = BuildPrefab(prefab, name);
            else
            {
                Type dataType = typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract ? type : TypeForFile(name);
                if (dataType != null) result = LoadData(json, dataType, name, key);
            }
            if (result == null) return null;
            cache[key] = result;
            return Match(result, type);
        }

        internal static void ClearCache()
        {
            cache.Clear();
            index = null;
            lock (dataPaths) dataPaths.Clear();
        }

        static Object Match(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            GameObject go = o as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        static string Normalize(string path)
        {
            string p = path.Replace('\\', '/').Trim('/');
            if (p.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) p = p.Substring(0, p.Length - 5);
            return p.ToLowerInvariant();
        }

        static Dictionary<string, string> Index()
        {
            if (index != null) return index;
            Dictionary<string, string> d = new Dictionary<string, string>();
            string root = Root;
            if (Directory.Exists(root))
                foreach (string f in Directory.GetFiles(root, "*.json", SearchOption.AllDirectories))
                    d[Normalize(Path.GetRelativePath(root, f))] = f;
            index = d;
            return d;
        }

        static string FileFor(string key)
        {
            string file;
            return Index().TryGetValue(key, out file) && File.Exists(file) ? file : null;
        }

        // The data file for a ScriptableObject type: a file named after the type (case, spaces and a
        // plural "s" aside), e.g. GameConfig.json or "World Editor Data.json" for WorldEditorDatas.
        internal static string DataPathFor(Type type)
        {
            lock (dataPaths)
            {
                string found;
                if (dataPaths.TryGetValue(type, out found)) return found;
                string want = Simple(type.Name), best = null;
                foreach (KeyValuePair<string, string> e in Index())
                {
                    string have = Simple(Path.GetFileNameWithoutExtension(e.Value));
                    if (have == want) { best = e.Key; break; }
                    if (best == null && (have + "s" == want || have == want + "s")) best = e.Key;
                }
                dataPaths[type] = best;
                return best;
            }
        }

        static Type TypeForFile(string fileName)
        {
            string want = Simple(fileName);
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (Type t in Serializer.TypesOf(a))
                {
                    if (!typeof(ScriptableObject).IsAssignableFrom(t) || t.IsAbstract) continue;
                    string have = Simple(t.Name);
                    if (have == want || have == want + "s" || have + "s" == want) return t;
                }
            return null;
        }

        static string Simple(string s) { return s.Replace(" ", "").Replace("_", "").Replace("-", "").ToLowerInvariant(); }

        // ---- data files ----

        // Cached before it is filled, so a reference back to the same file gets this same object.
        static ScriptableObject LoadData(JObject json, Type type, string name, string key)
        {
            ScriptableObject so = ScriptableObject.CreateRaw(type);
            so.name = name;
            cache[key] = so;
            Populate(so, json, null, new Serializer.FillContext(), 0);
            so.SendAwake();
            return so;
        }

        // Sets the serialized fields present in the JSON; the absent ones are filled by the usual rule.
        internal static void Populate(object target, JObject json, GameObject owner, Serializer.FillContext ctx, int depth)
        {
            HashSet<string> present = new HashSet<string>();
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                JToken token;
                string fieldName = Serializer.FieldName(f);
                if (!json.TryGetValue(f.Name, out token) && !json.TryGetValue(fieldName, out token)
                    && !json.TryGetValue(fieldName, StringComparison.OrdinalIgnoreCase, out token)) continue;
                present.Add(f.Name);
                try { f.SetValue(target, FromToken(token, f.FieldType, fieldName, owner, ctx, depth)); }
                catch (Exception e) { Debug.LogWarning("Resources: field '" + fieldName + "' of " + target.GetType().Name + ": " + e.Message); }
            }
            Serializer.Fill(target, owner, ctx, depth, present);
        }

        static object FromToken(JToken token, Type t, string name, GameObject owner, Serializer.FillContext ctx, int depth)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                // An explicit null keeps an object reference unassigned; other fields get the engine's default.
                if (typeof(Object).IsAssignableFrom(t)) return null;
                if (t.IsValueType) return Activator.CreateInstance(t);
                return Serializer.Make(t, name, owner, ctx, depth);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (token.Type == JTokenType.String) return Load((string)token, t);
                JObject jo = token as JObject;
                if (jo == null) return null;
                Type actual = t;
                JToken typeName;
                if (jo.TryGetValue("$type", out typeName)) actual = Serializer.FindType((string)typeName) ?? t;
                ScriptableObject so = ScriptableObject.CreateRaw(actual);
                if (so == null) return null;
                so.name = jo.Value<string>("name") ?? name;
                Populate(so, jo, null, ctx, depth + 1);
                so.SendAwake();
                return so;
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                string path = token.Type == JTokenType.String ? (string)token : null;
                GameObject go = path == null ? null : Load(path, typeof(GameObject)) as GameObject;
                // In Unity a reference to an asset that cannot be found stays null. Here a path
                // with no prefab behind it, or a value that is not a string, gives a new empty
                // GameObject instead. That GameObject is named after the path or the field, and a
                // warning is logged only when a path was given.
                if (go == null)
                {
                    if (path != null) Debug.LogWarning("Resources: no prefab '" + path + "' for field '" + name + "'");
                    go = new GameObject(path ?? name, true);
                }
                if (t == typeof(GameObject)) return go;
                Component c = go.GetComponent(t);
                // In Unity a component reference can only point at a component the prefab really
                // has. Here a missing concrete component type is added to the found or newly made
                // GameObject. Only an abstract type answers null.
                if (c == null && !t.IsAbstract)
                {
                    Engine.CreatingAssets++;
                    try { c = Serializer.AddComponent(go, t, new Serializer.FillContext(), depth + 1); }
                    finally { Engine.CreatingAssets--; }
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                string n = token.Type == JTokenType.String ? (string)token : (token is JObject ? ((JObject)token).Value<string>("name") : null);
                // Unlike Unity, which loads the referenced asset, any other engine object type
                // (Material, Sprite and the like) gets only a placeholder. Its name is the string,
                // the object's "name" entry, or else the field name.
                return Serializer.Placeholder(t, n ?? name);
            }
            Type et = UnityJsonResolver.ElementType(t);
            if (et != null)
            {
                List<object> items = new List<object>();
                JArray arr = token as JArray;
                if (arr != null) foreach (JToken e in arr) items.Add(FromToken(e, et, name, owner, ctx, depth + 1));
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object o in items) list.Add(o);
                return list;
            }
            if (t.IsEnum)
            {
                if (token.Type == JTokenType.String) return Enum.Parse(t, (string)token, true);
                return Enum.ToObject(t, token.ToObject<long>());
            }
            if (t == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString();
            if (t.IsPrimitive || t == typeof(decimal)) return token.ToObject(t);
            JObject obj = token as JObject;
            if (obj != null && t.IsValueType && t.Assembly == Serializer.EngineAssembly) return EngineStruct(obj, t);
            if (obj != null && Serializer.IsSerializableType(t, false))
            {
                object instance = Serializer.NewPlain(t);
                if (instance == null) return null;
                Populate(instance, obj, owner, ctx, depth + 1);
                return instance;
            }
            return token.ToObject(t);
        }

        // Vector2/3, Color, Rect...: {"x": 1, "y": 2} sets the fields or properties of those names.
        static object EngineStruct(JObject obj, Type t)
        {
            object boxed = Activator.CreateInstance(t);
            foreach (JProperty p in obj.Properties())
            {
                FieldInfo f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) { f.SetValue(boxed, p.Value.ToObject(f.FieldType)); continue; }
                PropertyInfo pi = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (pi != null && pi.CanWrite) pi.SetValue(boxed, p.Value.ToObject(pi.PropertyType));
            }
            return boxed;
        }

        // ---- prefab files ----

        // The whole hierarchy with its components first; then the fill (root first), so a field named
        // after a descendant links to it.
        static GameObject BuildPrefab(JObject node, string defaultName)
        {
            Engine.CreatingAssets++;
            try
            {
                List<KeyValuePair<Component, JObject>> made = new List<KeyValuePair<Component, JObject>>();
                GameObject root = BuildNode(node, null, defaultName, made);
                foreach (KeyValuePair<Component, JObject> e in made)
                {
                    if (e.Key.destroyed) continue;
                    Serializer.FillContext ctx = new Serializer.FillContext();
                    ctx.chain.Add(e.Key);
                    if (e.Value != null) Populate(e.Key, e.Value, e.Key.gameObject, ctx, 0);
                    else Serializer.Fill(e.Key, e.Key.gameObject, ctx, 0, null);
                }
                return root;
            }
            finally { Engine.CreatingAssets--; }
        }

        static GameObject BuildNode(JObject node, Transform parent, string defaultName, List<KeyValuePair<Component, JObject>> made)
        {
            GameObject go = new GameObject(node.Value<string>("name") ?? defaultName, true);
            if (parent != null) go.transform.SetParent(parent, false);
            string tag = node.Value<string>("tag");
            if (tag != null) go.tag = tag;
            JToken layer = node["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? LayerMask.NameToLayer((string)layer) : (int)layer;
            JToken active = node["active"];
            if (active != null && active.Type == JTokenType.Boolean) go.activeSelfValue = (bool)active;
            JArray components = node["components"] as JArray;
            if (components != null)
                foreach (JToken entry in components)
                {
                    string typeName = entry.Type == JTokenType.String ? (string)entry : (entry is JObject ? entry.Value<string>("type") : null);
                    JObject fields = entry is JObject ? entry["fields"] as JObject : null;
                    Type t = Serializer.FindType(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t))
                    {
                        // Unity keeps a missing-script entry for a component whose type is
                        // unknown. Here the entry is logged as an error and dropped, and the rest
                        // of the node is still built.
                        Debug.LogError("Resources: unknown component type '" + typeName + "' in prefab '" + go.name + "'");
                        continue;
                    }
                    Component c = t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : go.FindComponent(t);
                    if (c == null) c = Serializer.CreateRaw(go, t);
                    if (c != null) made.Add(new KeyValuePair<Component, JObject>(c, fields));
                }
            JArray children = node["children"] as JArray;
            if (children != null)
                foreach (JToken c in children)
                    if (c is JObject) BuildNode((JObject)c, go.transform, "GameObject", made);
            return go;
        }
    }
}
