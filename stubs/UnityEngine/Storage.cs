// Stand-in for the Unity engine's saved values (PlayerPrefs, kept in PlayerPrefs.json in the working
// folder) and Resources (Resources/<path>.json beside the program, read with Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values {
            get {
                if (values == null) {
                    values = File.Exists(FileName)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FileName),
                            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) {
            return Values.TryGetValue(key, out object value) ? Convert.ToInt32(value) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "") {
            // A key that holds an int throws an invalid cast here, where Unity returns the default
            // value.
            return Values.TryGetValue(key, out object value) ? (string)value : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void Save() { File.WriteAllText(FileName, JsonConvert.SerializeObject(Values, Formatting.Indented)); }

        public static void DeleteAll() {
            values = new Dictionary<string, object>();
            File.Delete(FileName);
        }
    }

    public static class Resources {
        public static T Load<T>(string path) where T : ScriptableObject {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file)) : null;
        }

        /// <summary>
        /// The body is empty, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        public static Object GetBuiltinResource(Type type, string path) {
            Object resource = (Object)Activator.CreateInstance(type);
            resource.name = path;
            return resource;
        }
    }
}
