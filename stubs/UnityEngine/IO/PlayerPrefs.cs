// Stand-in for UnityEngine.PlayerPrefs (Unity engine): working replacement; string preferences kept in <persistent data path>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps string preferences in a sorted map, loaded lazily from a JSON file under the
    /// persistent data path, and rewrites the whole file on each Save.
    /// </summary>
    public static class PlayerPrefs
    {
        private static SortedDictionary<string, string> values;
        private static string loadedFrom;

        // "" when the key is absent.
        public static string GetString(string key)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : "";
        }

        // Written to the file at once.
        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            // Saving on every set differs from Unity, which holds changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static void Save()
        {
            string file = FilePath;
            using (MemoryStream ms = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, string> kv in Values) w.WriteString(kv.Key, kv.Value);
                    w.WriteEndObject();
                }
                File.WriteAllBytes(file, ms.ToArray());
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Read on first use, and again when the persistent folder has changed (tests point it elsewhere).
        private static SortedDictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (values != null && loadedFrom == file) return values;
                values = new SortedDictionary<string, string>(System.StringComparer.Ordinal);
                loadedFrom = file;
                if (!File.Exists(file)) return values;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file, Encoding.UTF8)))
                    {
                        if (doc.RootElement.ValueKind != JsonValueKind.Object) return values;
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    }
                }
                catch (JsonException)
                {
                    Debug.LogWarning("PlayerPrefs: " + file + " is not JSON; starting empty");
                }
                return values;
            }
        }
    }
}
