// Stand-in for the Unity engine's data services (UnityEngine): PlayerPrefs kept in a file,
// JsonUtility with Unity's field rules (text by System.Text.Json), and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        /// <summary>The folder that keeps prefs.json; null keeps the prefs in memory only.</summary>
        public static string DataFolder;
        /// <summary>
        /// With DataFolder null, prefs live only in memory and are lost between runs. Unity always
        /// persists them in a platform store.
        /// </summary>
        static string FilePath { get { return DataFolder == null ? null : Path.Combine(DataFolder, "prefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (FilePath != null && File.Exists(FilePath))
                    foreach (var p in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                    {
                        JsonElement e = p.Value.GetValue<JsonElement>();
                        // Only strings and whole numbers are read back from the file.
                        values[p.Key] = e.ValueKind == JsonValueKind.String ? e.GetString() : (object)e.GetInt32();
                    }
                return values;
            }
        }
        static void Save()
        {
            if (FilePath == null) return;
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
        /// <summary>Forgets what was read, so the next access reads the file again (a new run).</summary>
        public static void Reload() { values = null; }
        public static IEnumerable<KeyValuePair<string, object>> All() { return Values.OrderBy(p => p.Key).ToList(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : def; }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : def; }
        /// <summary>
        /// Each set writes the whole file at once. Unity writes prefs to disk only on Save or when
        /// the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized)
                .Where(f => !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
                .Where(f => !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                .Where(f => Serialized(f.FieldType.IsArray ? f.FieldType.GetElementType()
                    : f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? f.FieldType.GetGenericArguments()[0] : f.FieldType));
        }

        /// <summary>As Unity, a field (or list) of a class or struct is written only when that type is [Serializable].</summary>
        static bool Serialized(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.GetCustomAttribute<SerializableAttribute>() != null; }

        public static string ToJson(object obj) { return obj == null ? "" : Write(obj).ToJsonString(); }

        static JsonNode Write(object v)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is string || t.IsPrimitive) return JsonValue.Create(v is bool b ? (object)b : v);
            if (v is IList list)
            {
                var a = new JsonArray();
                foreach (object e in list) a.Add(Write(e));
                return a;
            }
            var o = new JsonObject();
            foreach (FieldInfo f in Fields(t)) o[f.Name] = Write(f.GetValue(v));
            return o;
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        /// <summary>
        /// The stub also accepts a top-level array or primitive. Unity's JsonUtility needs a JSON
        /// object there.
        /// </summary>
        public static object FromJson(string json, Type type) { return Read(JsonNode.Parse(json), type, null); }

        static object Read(JsonNode n, Type t, object into)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<JsonElement>().GetInt64());
            if (t == typeof(string)) return n.GetValue<JsonElement>().GetString();
            if (t.IsPrimitive) return n.GetValue<JsonElement>().Deserialize(t);
            if (t.IsArray)
            {
                var items = n.AsArray().Select(e => Read(e, t.GetElementType(), null)).ToList();
                Array a = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(t))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (JsonNode e in n.AsArray()) l.Add(Read(e, t.GetGenericArguments()[0], null));
                return l;
            }
            object obj = into ?? Activator.CreateInstance(t, true);
            JsonObject o = n.AsObject();
            foreach (FieldInfo f in Fields(t))
                if (o.TryGetPropertyValue(f.Name, out JsonNode v)) f.SetValue(obj, Read(v, f.FieldType, null));
            return obj;
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text = "";
    }

    public static class Resources
    {
        static readonly string[] Images = { ".png", ".jpg" }, Sounds = { ".wav", ".ogg", ".mp3" }, Texts = { ".txt", ".csv", ".json", ".bytes" };

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            Object o = null;
            // Images and sounds become empty Sprite and AudioClip objects carrying only their
            // name. No pixel or sample data is loaded, unlike in Unity.
            if (Images.Contains(ext) && (type == null || type.IsAssignableFrom(typeof(Sprite)))) o = new Sprite();
            else if (Sounds.Contains(ext) && (type == null || type.IsAssignableFrom(typeof(AudioClip)))) o = new AudioClip();
            else if (Texts.Contains(ext) && (type == null || type.IsAssignableFrom(typeof(TextAsset)))) o = new TextAsset { text = File.ReadAllText(file) };
            if (o != null) o.name = name;
            return o;
        }

        public static Object Load(string path) { return Load(path, null); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (type == null || type == typeof(GameObject) || type == typeof(Object))
            {
                GameObject prefab = Runtime.Prefab(path);
                if (prefab != null) return prefab;
            }
            if (Runtime.ResourcesFolder == null) return null;
            string dir = Path.Combine(Runtime.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f)
                .Select(f => FromFile(f, type)).FirstOrDefault(o => o != null);
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Runtime.ResourcesFolder == null ? null : Path.Combine(Runtime.ResourcesFolder, path);
            if (dir == null || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => FromFile(f, typeof(T))).OfType<T>().ToArray();
        }
    }
}
