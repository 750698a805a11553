// Stand-in for Unity's PlayerPrefs, JsonUtility and Random (UnityEngine core module), written from the project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Key/value store kept in "PlayerPrefs.json" under Application.persistentDataPath (written on every change).</summary>
    public static class PlayerPrefs
    {
        private static JObject s_Values = new JObject();
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            try { s_Values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject(); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message); s_Values = new JObject(); }
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => s_Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        /// <summary>
        /// Each SetString writes the whole store to disk at once, whereas Unity keeps changes in
        /// memory and writes them on PlayerPrefs.Save or when the application quits.
        /// </summary>
        public static void SetString(string key, string value) { s_Values[key] = value; Save(); }
        public static bool HasKey(string key) => s_Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (s_Values.Remove(key)) Save(); }
        public static void DeleteAll() { s_Values = new JObject(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, s_Values.ToString(Formatting.Indented));
        }
    }

    /// <summary>JSON of an object's Unity-serialized fields (public or [SerializeField]), through Newtonsoft.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json, s_Settings);

        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var chain = new List<Type>();
                for (var t = objectType; !SerializationRules.IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
                return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => SerializationRules.IsSerializedField(f) && !typeof(Object).IsAssignableFrom(f.FieldType))
                    .Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
    }

    /// <summary>Seedable pseudo-random numbers (EngineLoop.Reset seeds 0, so runs repeat).</summary>
    public static class Random
    {
        /// <summary>
        /// Numbers come from System.Random, so the sequence for a given seed differs from Unity's,
        /// whose Random is a xorshift generator.
        /// </summary>
        private static System.Random s_Rng = new System.Random(0);

        public static void InitState(int seed) => s_Rng = new System.Random(seed);

        /// <summary>Between min and max, both inclusive (either order).</summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (maxInclusive - minInclusive) * (s_Rng.Next(0, 16777217) / 16777216f);

        /// <summary>min inclusive, max exclusive; with max below min the result lies in (max, min].</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            return minInclusive < maxExclusive ? s_Rng.Next(minInclusive, maxExclusive) : minInclusive - s_Rng.Next(0, minInclusive - maxExclusive);
        }
    }
}
