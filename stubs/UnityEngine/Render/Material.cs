// Stand-in for Unity's Shader, Material and MaterialPropertyBlock (UnityEngine core module), written from the project's
// callers: properties are kept by name, ids map to names through Shader.PropertyToID.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        private static readonly List<string> s_Names = new List<string>();
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        internal static readonly PropertyStore s_Globals = new PropertyStore();

        /// <summary>
        /// This is settable in this stub, whereas Unity's Shader.renderQueue is read-only and comes
        /// from the shader source.
        /// </summary>
        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;

        public Shader() { }

        /// <summary>
        /// Any non-empty name gives a shader in this stub, created and cached on first request,
        /// whereas Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_Shaders.TryGetValue(name, out var shader) || shader == null)
            {
                shader = new Shader { name = name };
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out int id))
                {
                    id = s_Names.Count + 1;
                    s_Ids[name] = id;
                    s_Names.Add(name);
                }
                return id;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_Ids) return id >= 1 && id <= s_Names.Count ? s_Names[id - 1] : "#" + id;
        }

        public static void SetGlobalFloat(string name, float value) => s_Globals.Set(name, value);
        public static void SetGlobalFloat(int id, float value) => s_Globals.Set(IDToName(id), value);
        public static float GetGlobalFloat(string name) => s_Globals.Get(name, 0f);
        public static void SetGlobalColor(string name, Color value) => s_Globals.Set(name, value);
        public static void SetGlobalVector(string name, Vector4 value) => s_Globals.Set(name, value);
        public static void SetGlobalTexture(string name, Texture value) => s_Globals.Set(name, value);
    }

    // A bag of named shader properties (floats, ints, colours, vectors, textures, matrices).
    internal class PropertyStore
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void Set(string name, object value) => Values[name] = value;
        public T Get<T>(string name, T fallback)
        {
            if (Values.TryGetValue(name, out var v))
            {
                if (v is T t) return t;
                if (typeof(T) == typeof(float) && v is int i) return (T)(object)(float)i;
                if (typeof(T) == typeof(int) && v is float f) return (T)(object)(int)f;
                if (typeof(T) == typeof(Vector4) && v is Color c) return (T)(object)(Vector4)c;
                if (typeof(T) == typeof(Color) && v is Vector4 vec) return (T)(object)(Color)vec;
            }
            return fallback;
        }
        public bool Has(string name) => Values.ContainsKey(name);
        public void CopyFrom(PropertyStore other) { foreach (var kv in other.Values) Values[kv.Key] = kv.Value; }
    }

    public class Material : Object
    {
        internal readonly PropertyStore m_Props = new PropertyStore();
        private readonly HashSet<string> m_Keywords = new HashSet<string>();
        private int m_RenderQueue = -1;

        public Shader shader { get; set; }

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Props.CopyFrom(source.m_Props);
            foreach (var k in source.m_Keywords) m_Keywords.Add(k);
            m_RenderQueue = source.m_RenderQueue;
        }

        // -1 means "from the shader", as in Unity.
        public int renderQueue
        {
            get => m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000);
            set => m_RenderQueue = value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords
        {
            get { var a = new string[m_Keywords.Count]; m_Keywords.CopyTo(a); return a; }
            set { m_Keywords.Clear(); if (value != null) foreach (var k in value) m_Keywords.Add(k); }
        }

        // Properties come from the shader; with no shader source, a material has the properties that were given to it.
        public bool HasProperty(string name) => m_Props.Has(name);
        public bool HasProperty(int nameID) => HasProperty(Shader.IDToName(nameID));
        public bool HasFloat(string name) => m_Props.Values.TryGetValue(name, out var v) && (v is float || v is int);
        public bool HasColor(string name) => m_Props.Values.TryGetValue(name, out var v) && (v is Color || v is Vector4);
        public bool HasTexture(string name) => m_Props.Values.TryGetValue(name, out var v) && (v is Texture || v == null);

        public void SetFloat(string name, float value) => m_Props.Set(name, value);
        public void SetFloat(int nameID, float value) => SetFloat(Shader.IDToName(nameID), value);
        public float GetFloat(string name) => m_Props.Get(name, 0f);
        public float GetFloat(int nameID) => GetFloat(Shader.IDToName(nameID));
        public void SetInt(string name, int value) => m_Props.Set(name, (float)value);
        public void SetInt(int nameID, int value) => SetInt(Shader.IDToName(nameID), value);
        public int GetInt(string name) => (int)m_Props.Get(name, 0f);
        public int GetInt(int nameID) => GetInt(Shader.IDToName(nameID));
        public void SetInteger(string name, int value) => m_Props.Set(name, value);
        public void SetInteger(int nameID, int value) => SetInteger(Shader.IDToName(nameID), value);
        public int GetInteger(string name) => m_Props.Get(name, 0);
        public int GetInteger(int nameID) => GetInteger(Shader.IDToName(nameID));
        public void SetColor(string name, Color value) => m_Props.Set(name, value);
        public void SetColor(int nameID, Color value) => SetColor(Shader.IDToName(nameID), value);
        public Color GetColor(string name) => m_Props.Get(name, new Color(0f, 0f, 0f, 0f));
        public Color GetColor(int nameID) => GetColor(Shader.IDToName(nameID));
        public void SetVector(string name, Vector4 value) => m_Props.Set(name, value);
        public void SetVector(int nameID, Vector4 value) => SetVector(Shader.IDToName(nameID), value);
        public Vector4 GetVector(string name) => m_Props.Get(name, Vector4.zero);
        public Vector4 GetVector(int nameID) => GetVector(Shader.IDToName(nameID));
        public void SetTexture(string name, Texture value) => m_Props.Set(name, value);
        public void SetTexture(int nameID, Texture value) => SetTexture(Shader.IDToName(nameID), value);
        public Texture GetTexture(string name) => m_Props.Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(Shader.IDToName(nameID));
        public void SetMatrix(string name, Matrix4x4 value) => m_Props.Set(name, value);
        public Matrix4x4 GetMatrix(string name) => m_Props.Get(name, Matrix4x4.identity);
        public void SetFloatArray(string name, float[] values) => m_Props.Set(name, (float[])values.Clone());
        public void SetTextureOffset(string name, Vector2 value) => m_Props.Set(name + "_ST.offset", value);
        public Vector2 GetTextureOffset(string name) => m_Props.Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Props.Set(name + "_ST.scale", value);
        public Vector2 GetTextureScale(string name) => m_Props.Get(name + "_ST.scale", Vector2.one);

        public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Props.CopyFrom(mat.m_Props);
            foreach (var k in mat.m_Keywords) m_Keywords.Add(k);
        }

        public void Lerp(Material start, Material end, float t)
        {
            foreach (var kv in start.m_Props.Values)
            {
                if (!end.m_Props.Values.TryGetValue(kv.Key, out var e)) continue;
                if (kv.Value is float fa && e is float fb) m_Props.Set(kv.Key, Mathf.Lerp(fa, fb, t));
                else if (kv.Value is Color ca && e is Color cb) m_Props.Set(kv.Key, Color.Lerp(ca, cb, t));
                else if (kv.Value is Vector4 va && e is Vector4 vb) m_Props.Set(kv.Key, Vector4.Lerp(va, vb, t));
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyStore m_Props = new PropertyStore();

        public bool isEmpty => m_Props.Values.Count == 0;
        public void Clear() => m_Props.Values.Clear();
        public bool HasProperty(string name) => m_Props.Has(name);
        public bool HasProperty(int nameID) => HasProperty(Shader.IDToName(nameID));

        public void SetFloat(string name, float value) => m_Props.Set(name, value);
        public void SetFloat(int nameID, float value) => SetFloat(Shader.IDToName(nameID), value);
        public float GetFloat(string name) => m_Props.Get(name, 0f);
        public float GetFloat(int nameID) => GetFloat(Shader.IDToName(nameID));
        public void SetInt(string name, int value) => m_Props.Set(name, (float)value);
        public void SetInt(int nameID, int value) => SetInt(Shader.IDToName(nameID), value);
        public int GetInt(string name) => (int)m_Props.Get(name, 0f);
        public void SetColor(string name, Color value) => m_Props.Set(name, value);
        public void SetColor(int nameID, Color value) => SetColor(Shader.IDToName(nameID), value);
        public Color GetColor(string name) => m_Props.Get(name, new Color(0f, 0f, 0f, 0f));
        public Color GetColor(int nameID) => GetColor(Shader.IDToName(nameID));
        public void SetVector(string name, Vector4 value) => m_Props.Set(name, value);
        public void SetVector(int nameID, Vector4 value) => SetVector(Shader.IDToName(nameID), value);
        public Vector4 GetVector(string name) => m_Props.Get(name, Vector4.zero);
        public Vector4 GetVector(int nameID) => GetVector(Shader.IDToName(nameID));
        public void SetTexture(string name, Texture value) => m_Props.Set(name, value);
        public void SetTexture(int nameID, Texture value) => SetTexture(Shader.IDToName(nameID), value);
        public Texture GetTexture(string name) => m_Props.Get<Texture>(name, null);
        public Texture GetTexture(int nameID) => GetTexture(Shader.IDToName(nameID));
    }
}
