// Stand-in for the Unity engine's UnityEngine.JsonUtility: hands on to Newtonsoft.Json with the engine's
// serialization rules (public fields and [SerializeField] private fields of serializable types; no properties,
// no [NonSerialized], no dictionaries). The same rules drive Instantiate's copy and the scene wiring.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ObjectReferenceConverter() },
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// A MonoBehaviour or ScriptableObject given here meets the reference converter at the
        /// root, so this stub writes only {"instanceID": n} for it, while Unity writes its
        /// serialized fields.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// For a type derived from Object, Unity throws; in this stub the reference converter
        /// answers instead, giving null for a JSON object and a Resources load for a string.
        /// </summary>
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
        internal static void Populate(JObject fields, object target)
        {
            using (var reader = fields.CreateReader()) JsonSerializer.Create(settings).Populate(reader, target);
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => UnitySerialization.Fields(objectType).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            // The engine makes serialized objects without calling a constructor when a class has no parameterless one.
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface) c.DefaultCreator = () => UnitySerialization.New(objectType);
                return c;
            }
        }

        // An engine object inside data: read from a resource path string; written as the engine writes it.
        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Load((string)token, objectType) : null;
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
                => new JObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 }.WriteTo(writer);
        }
    }

    // Which fields the engine serializes (and so copies on Instantiate and wires when a scene is missing).
    internal static class UnitySerialization
    {
        static readonly ConcurrentDictionary<Type, FieldInfo[]> fields = new ConcurrentDictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static bool IsCoreType(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);

        // A type of the engine stand-in itself (its state is the engine's own, not the game's serialized fields).
        internal static bool IsEngineType(Type t) => t.Assembly == engine && (t.Namespace ?? "").StartsWith("UnityEngine");

        internal static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        internal static FieldInfo[] Fields(Type type) => fields.GetOrAdd(type, t =>
        {
            var chain = new List<Type>();
            for (; t != null && !IsCoreType(t); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(c => c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(IsSerialized).ToArray();
        });

        internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);

        internal static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
            if ((t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(t);
        }
        static bool IsElement(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && CanSerialize(t);

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return IsEngineType(t) ? null : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
