// Stand-in for the engine's JsonUtility, built on Newtonsoft.Json with a contract resolver that applies the
// engine's serializer rules: public fields and [SerializeField] non-public fields (not readonly, const, static
// or [NonSerialized]) of the object's class and its bases; field types: primitives, strings, enums (as
// integers), [Serializable] classes/structs, and arrays / List<T> of those. No properties, dictionaries,
// nested collections, interfaces, abstract types or System structs (DateTime...). Fields that reference engine
// objects (Sprite, GameObject...) are left out. When writing, a null string is written as "", a null
// array/list as [] and a null nested object as an object of default values (nesting depth limit 10).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            // Unity throws an ArgumentException when given an engine object other than a
            // MonoBehaviour or ScriptableObject; this stub writes any such object like other
            // classes, so an engine class itself, whose field chain stops at once, gives "{}".
            if (!UnityJsonResolver.IsObjectType(obj.GetType())) return "{}";
            var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw))
            {
                w.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                w.Indentation = 4;
                UnityJsonResolver.depth = 0;
                Serializer().Serialize(w, obj);
            }
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object o = FromJson(json, typeof(T));
            return o == null ? default(T) : (T)o;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (!UnityJsonResolver.IsObjectType(type)) throw new ArgumentException("JSON must represent an object type.");
            JObject data = Parse(json);
            object target = UnityJsonResolver.Create(type);
            Fill(data, target);
            return target;
        }

        static JObject Parse(string json)
        {
            JToken token;
            try
            {
                using (var r = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    token = JToken.ReadFrom(r);
                    if (r.Read() && r.TokenType != JsonToken.Comment) throw new JsonReaderException("The document root must not be followed by other values.");
                }
            }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            JObject obj = token as JObject;
            if (obj == null) throw new ArgumentException("JSON must represent an object type.");
            return obj;
        }

        static void Fill(JObject data, object target)
        {
            using (JsonReader r = data.CreateReader()) Serializer().Populate(r, target);
        }

        static JsonSerializer serializer;
        static JsonSerializer Serializer()
        {
            if (serializer == null)
            {
                var s = new JsonSerializerSettings
                {
                    ContractResolver = new UnityJsonResolver(),
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
                    DateParseHandling = DateParseHandling.None,
                    TypeNameHandling = TypeNameHandling.None,
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Culture = System.Globalization.CultureInfo.InvariantCulture,
                };
                // A value of the wrong type leaves the field as it was, as the engine does.
                s.Error = (sender, e) => { if (e.CurrentObject != null) e.ErrorContext.Handled = true; };
                serializer = JsonSerializer.Create(s);
            }
            return serializer;
        }
    }

    internal sealed class UnityJsonResolver : DefaultContractResolver
    {
        internal const int MaxDepth = 10;
        [ThreadStatic] internal static int depth;

        static bool IsPrimitive(Type t)
        {
            return t == typeof(string) || t == typeof(bool) || t == typeof(int) || t == typeof(float) || t == typeof(double)
                || t == typeof(long) || t == typeof(uint) || t == typeof(ulong) || t == typeof(short) || t == typeof(ushort)
                || t == typeof(byte) || t == typeof(sbyte) || t.IsEnum;
        }
        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        // A class or struct the serializer writes as a JSON object (any such type at the top level).
        internal static bool IsObjectType(Type t)
        {
            if (IsPrimitive(t) || t.IsArray || t.IsPointer || t.IsByRef || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return true;
        }
        static bool IsNested(Type t)
        {
            // Unity writes a field that references an engine object as an object holding its
            // instance ID; this stub leaves such fields out of both writing and reading.
            return IsObjectType(t) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }
        static bool IsFieldType(Type t)
        {
            Type e = ElementType(t);
            if (e != null) return (t.IsArray ? t.GetArrayRank() == 1 : true) && ElementType(e) == null && (IsPrimitive(e) || IsNested(e));
            return IsPrimitive(t) || IsNested(t);
        }
        static bool IsEngineBase(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t);
        }

        internal static List<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
            var result = new List<FieldInfo>();
            var names = new HashSet<string>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsFieldType(f.FieldType) || !names.Add(f.Name)) continue;
                    result.Add(f);
                }
            return result;
        }

        internal static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return c != null ? c.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Value written in place of null: "" for a string, empty collection, default-valued object.
        internal static object Substitute(Type t)
        {
            if (t == typeof(string)) return string.Empty;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (IsNested(t) && depth < MaxDepth) return Create(t);
            return null;
        }

        protected override JsonContract CreateContract(Type objectType)
        {
            if (IsPrimitive(objectType) || ElementType(objectType) != null || !IsObjectType(objectType)) return base.CreateContract(objectType);
            JsonObjectContract c = CreateObjectContract(objectType);
            c.OverrideCreator = null;
            c.DefaultCreator = () => Create(objectType);
            c.DefaultCreatorNonPublic = false;
            c.OnSerializingCallbacks.Add((o, ctx) => depth++);
            c.OnSerializedCallbacks.Add((o, ctx) => depth--);
            return c;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var list = new List<JsonProperty>();
            foreach (FieldInfo f in Fields(type))
            {
                var p = new JsonProperty
                {
                    PropertyName = f.Name, UnderlyingName = f.Name, PropertyType = f.FieldType, DeclaringType = f.DeclaringType,
                    ValueProvider = new FieldProvider(f), Readable = true, Writable = true,
                    NullValueHandling = NullValueHandling.Include, ObjectCreationHandling = ObjectCreationHandling.Replace,
                };
                list.Add(p);
            }
            return list;
        }

        sealed class FieldProvider : IValueProvider
        {
            readonly FieldInfo field;
            public FieldProvider(FieldInfo f) { field = f; }
            public void SetValue(object target, object value) { field.SetValue(target, value); }
            public object GetValue(object target)
            {
                object v = field.GetValue(target);
                Type t = field.FieldType;
                if (v == null) return Substitute(t);
                Type e = ElementType(t);
                if (e != null && !e.IsValueType)
                {
                    // Null elements are written like null fields.
                    var items = (IList)v; bool hasNull = false;
                    foreach (object item in items) if (item == null) { hasNull = true; break; }
                    if (!hasNull) return v;
                    var copy = new List<object>(items.Count);
                    foreach (object item in items) copy.Add(item ?? Substitute(e));
                    return copy;
                }
                return v;
            }
        }
    }
}
