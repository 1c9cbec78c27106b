// Stand-in for UnityEngine.JsonUtility: ToJson/FromJson over the engine's field rules (public and
// [SerializeField] fields, objects made without a constructor, ISerializationCallbackReceiver), on System.Text.Json.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { WithEngineFields } },
        };

        public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return string.IsNullOrEmpty(json) ? default(T) : JsonSerializer.Deserialize<T>(json, options); }

        private static void WithEngineFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) {
                return;
            }
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    // Fields holding engine objects are dropped here, while Unity's JsonUtility
                    // writes them as instance IDs; nested field types also need no [Serializable]
                    // mark here, unlike Unity.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !typeof(Object).IsAssignableFrom(f.FieldType)) {
                        JsonPropertyInfo property = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                        property.Get = f.GetValue;
                        property.Set = f.SetValue;
                        info.Properties.Add(property);
                    }
                }
            }
            info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(info.Type)) {
                info.OnSerializing = o => ((ISerializationCallbackReceiver)o).OnBeforeSerialize();
                info.OnDeserialized = o => ((ISerializationCallbackReceiver)o).OnAfterDeserialize();
            }
        }
    }
}
