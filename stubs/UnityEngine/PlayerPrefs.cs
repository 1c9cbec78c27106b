// Stand-in for UnityEngine.PlayerPrefs: typed key/value pairs in PlayerPrefs.json in
// Application.persistentDataPath, read on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value under its type's name: {"money":{"int":200},"moffunName":{"string":"タロウ"}}
        private static Dictionary<string, object> values;

        private static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get {
                if (values == null) {
                    values = new Dictionary<string, object>();
                    if (File.Exists(file)) {
                        foreach (KeyValuePair<string, JsonNode> pair in JsonNode.Parse(File.ReadAllText(file)).AsObject()) {
                            KeyValuePair<string, JsonNode> typed = pair.Value.AsObject().First();
                            values[pair.Key] = typed.Key == "int" ? typed.Value.GetValue<int>()
                                : typed.Key == "float" ? typed.Value.GetValue<float>() : (object)typed.Value.GetValue<string>();
                        }
                    }
                }
                return values;
            }
        }

        private static void Write()
        {
            JsonObject root = new JsonObject();
            foreach (KeyValuePair<string, object> pair in Values) {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                root[pair.Key] = new JsonObject { [type] = pair.Value is int i ? JsonValue.Create(i) : pair.Value is float f ? JsonValue.Create(f) : JsonValue.Create((string)pair.Value) };
            }
            File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every SetInt, SetFloat or SetString rewrites the whole file at once, and so does
            // DeleteKey when it removes something; Unity's PlayerPrefs keeps changes in memory
            // until PlayerPrefs.Save is called or the application quits.
            Write();
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) {
                Write();
            }
        }
    }
}
