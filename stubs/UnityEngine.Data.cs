// Stand-in for UnityEngine's data access: JsonUtility (on Newtonsoft.Json, with Unity's field rules),
// Resources (assets as JSON files in the build output), PlayerPrefs and Application's folders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        /// <summary>
        /// Malformed JSON throws an ArgumentException, as in Unity.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        /// <summary>
        /// Public and [SerializeField] fields of serializable types; no properties, no static or
        /// [NonSerialized] fields.
        /// </summary>
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(Object); type = type.BaseType)
                {
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && f.FieldType.IsSerializable));
                }
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A ScriptableObject filled from Resources/path.json in the build output; null when there is
        /// none.
        /// </summary>
        public static T Load<T>(string path) where T : ScriptableObject
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
                return null;
            var asset = (T)Activator.CreateInstance(typeof(T));
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            return asset;
        }

        /// <summary>
        /// Every live GameObject or component of the type, inactive ones and prefabs included.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Engine.objects.SelectMany(o => o.components.Prepend<Object>(o)).Where(type.IsInstanceOfType).ToArray();
        }
    }

    /// <summary>
    /// Kept in a file under persistentDataPath, so the values last to the next start.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        static Dictionary<string, int> Values
        {
            get
            {
                string file = Application.persistentDataPath + "/playerprefs.json";
                if (file != loadedFrom)
                {
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(file)) : new Dictionary<string, int>();
                    loadedFrom = file;
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            File.WriteAllText(Application.persistentDataPath + "/playerprefs.json", JsonConvert.SerializeObject(Values));
        }
    }

    public static class Application
    {
        /// <summary>
        /// The build output folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// The folder named by PERSISTENT_DATA_PATH, else a per-user folder; created when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "car-merge-game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
