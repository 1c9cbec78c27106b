// Stand-in for UnityEngine.JsonUtility: ToJson/FromJson over the engine's field rules, by reflection on System.Text.Json nodes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Nested objects deeper than this are left out (the engine's limit; it also stops reference cycles).
        private const int MaxDepth = 10;
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
        private static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>The object's serialized fields as compact JSON; "" for null.</summary>
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            return WriteObject(obj, 0).ToJsonString(writeOptions);
        }

        /// <summary>A new T (no constructor run) with the fields found in the JSON; default(T) for null or empty text.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            JsonNode root;
            try
            {
                root = JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            if (!(root is JsonObject obj)) throw new ArgumentException("JSON must represent an object type.");
            return (T)ReadObject(obj, typeof(T), 0);
        }

        // ---- which fields

        private static FieldInfo[] Fields(Type type)
        {
            return fieldCache.GetOrAdd(type, t =>
            {
                var chain = new List<Type>();
                for (Type x = t; x != null && x != typeof(object) && x != typeof(ValueType); x = x.BaseType) chain.Insert(0, x);
                var list = new List<FieldInfo>();
                foreach (Type x in chain)
                {
                    foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!Supported(f.FieldType, true)) continue;
                        list.Add(f);
                    }
                }
                return list.ToArray();
            });
        }

        private static bool Supported(Type t, bool allowCollection)
        {
            if (IsScalar(t) || t.IsEnum) return true;
            Type element = ElementType(t);
            if (element != null) return allowCollection && Supported(element, false);
            return IsComposite(t);
        }

        private static bool IsScalar(Type t)
        {
            return t == typeof(string) || t == typeof(bool) || t == typeof(float) || t == typeof(double)
                || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)
                || t == typeof(uint) || t == typeof(ulong) || t == typeof(ushort) || t == typeof(sbyte);
        }

        // A class or struct of the game's or the engine's own (not a UnityEngine.Object reference).
        private static bool IsComposite(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsInterface || t.IsAbstract || t.IsPointer || t.ContainsGenericParameters) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t) || typeof(IEnumerable).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal))) return false;
            return t.IsClass || t.IsValueType;
        }

        private static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        // ---- writing

        private static JsonObject WriteObject(object obj, int depth)
        {
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnBeforeSerialize();
            var node = new JsonObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (depth >= MaxDepth && IsComposite(ElementType(f.FieldType) ?? f.FieldType)) continue;
                node[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth);
            }
            return node;
        }

        private static JsonNode WriteValue(object value, Type t, int depth)
        {
            if (t == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            if (t == typeof(bool)) return JsonValue.Create((bool)value);
            if (t == typeof(float)) return JsonValue.Create((float)value);
            if (t == typeof(double)) return JsonValue.Create((double)value);
            if (t == typeof(ulong)) return JsonValue.Create((ulong)value);
            if (IsScalar(t)) return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            Type element = ElementType(t);
            if (element != null)
            {
                var array = new JsonArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) array.Add(WriteValue(item, element, depth));
                }
                return array;
            }
            // A null object is written as one with default fields, as the engine does.
            return WriteObject(value ?? RuntimeHelpers.GetUninitializedObject(t), depth + 1);
        }

        // ---- reading

        private static object ReadObject(JsonObject node, Type t, int depth)
        {
            object obj = RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in Fields(t))
            {
                if (!node.TryGetPropertyValue(f.Name, out JsonNode child) || child == null) continue;
                if (depth >= MaxDepth && IsComposite(ElementType(f.FieldType) ?? f.FieldType)) continue;
                if (TryRead(child, f.FieldType, depth, out object value)) f.SetValue(obj, value);
            }
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
            return obj;
        }

        private static bool TryRead(JsonNode node, Type t, int depth, out object value)
        {
            value = null;
            if (node == null) return false;
            JsonValueKind kind = node.GetValueKind();
            if (t == typeof(string))
            {
                if (kind != JsonValueKind.String) return false;
                value = node.GetValue<string>();
                return true;
            }
            if (t == typeof(bool))
            {
                if (kind != JsonValueKind.True && kind != JsonValueKind.False) return false;
                value = kind == JsonValueKind.True;
                return true;
            }
            if (t.IsEnum || IsScalar(t))
            {
                string text = kind == JsonValueKind.Number ? node.ToJsonString()
                    : kind == JsonValueKind.String ? node.GetValue<string>() : null;
                if (text == null) return false;
                if (t == typeof(float) || t == typeof(double))
                {
                    if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
                    value = t == typeof(float) ? (object)(float)d : d;
                    return true;
                }
                if (!decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal m)) return false;
                m = decimal.Truncate(m);
                try
                {
                    value = t.IsEnum ? Enum.ToObject(t, (long)m) : Convert.ChangeType(m, t, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return false;
                }
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                if (!(node is JsonArray array)) return false;
                IList list = t.IsArray ? (IList)Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(t, array.Count);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = TryRead(array[i], element, depth, out object v) ? v
                        : element.IsValueType ? Activator.CreateInstance(element) : null;
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                value = list;
                return true;
            }
            if (!(node is JsonObject obj)) return false;
            value = ReadObject(obj, t, depth + 1);
            return true;
        }
    }
}
