// Stand-in for the Unity engine: JsonUtility, handing on to Newtonsoft.Json with Unity's field rules (public fields and
// [SerializeField] private fields; no properties; [NonSerialized] left out).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            /// <summary>
            /// Every field that passes these tests is kept whatever its type. So a Dictionary
            /// field, or a field whose class lacks [Serializable], is written and read here, while
            /// Unity's serializer skips both.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && !IsEngineClass(t); t = t.BaseType)
                    members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return members;
            }
            /// <summary>The engine's own base classes (MonoBehaviour, ScriptableObject…) add no fields.</summary>
            static bool IsEngineClass(Type t) => typeof(Object).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("UnityEngine");
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.MemberSerialization = MemberSerialization.Fields;
                return c;
            }
        }
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore, ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        static JsonSerializerSettings Settings(bool pretty) { var s = new JsonSerializerSettings { ContractResolver = s_Settings.ContractResolver, ReferenceLoopHandling = s_Settings.ReferenceLoopHandling, ObjectCreationHandling = s_Settings.ObjectCreationHandling, Formatting = pretty ? Formatting.Indented : Formatting.None }; return s; }

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, Settings(prettyPrint));
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
