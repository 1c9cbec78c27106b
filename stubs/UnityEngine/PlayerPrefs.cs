// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs kept in PlayerPrefs.json in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are boxed int, float or string. The file: {"key":{"type":"int","value":3},...}
        private static Dictionary<string, object> values;
        private static readonly object gate = new object();

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        /// <summary>Drops the in-memory copy; the next use reads the file again.</summary>
        internal static void Unload()
        {
            lock (gate) values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Read();
                return values;
            }
        }

        private static Dictionary<string, object> Read()
        {
            var result = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return result;
            try
            {
                if (!(JsonNode.Parse(File.ReadAllText(path)) is JsonObject root)) return result;
                foreach (var pair in root)
                {
                    if (!(pair.Value is JsonObject entry)) continue;
                    string type = entry["type"] is JsonValue t && t.TryGetValue(out string ts) ? ts : null;
                    JsonNode value = entry["value"];
                    if (value == null) continue;
                    if (type == "int") result[pair.Key] = value.GetValue<int>();
                    else if (type == "float") result[pair.Key] = value.GetValueKind() == JsonValueKind.String
                        ? float.Parse(value.GetValue<string>(), CultureInfo.InvariantCulture) : value.GetValue<float>();
                    else if (type == "string") result[pair.Key] = value.GetValue<string>();
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
            {
                Debug.Log("PlayerPrefs: unreadable " + path + ": " + e.Message);
            }
            return result;
        }

        private static void Write()
        {
            var root = new JsonObject();
            foreach (var pair in Values)
            {
                JsonNode value;
                string type;
                if (pair.Value is int i) { type = "int"; value = JsonValue.Create(i); }
                else if (pair.Value is float f) { type = "float"; value = JsonValue.Create(f); }
                else { type = "string"; value = JsonValue.Create((string)pair.Value); }
                root[pair.Key] = new JsonObject { ["type"] = type, ["value"] = value };
            }
            var options = new JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
            };
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, root.ToJsonString(options));
            File.Move(temp, path, true);
        }

        private static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                Values[key] = value;
                Write();
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                return key != null && Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static bool HasKey(string key)
        {
            lock (gate) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (key != null && Values.Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Write();
            }
        }

        /// <summary>Every change is already written; this writes the file once more.</summary>
        public static void Save()
        {
            lock (gate) Write();
        }
    }
}
