// Stand-in for the Unity editor's asset import (UnityEngine.StandIn.AssetFiles): loads .prefab/.asset JSON files (DESIGN.md format), text files, and blank art placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
    public static partial class AssetFiles
    {
        private static readonly Dictionary<string, object> Cache = new Dictionary<string, object>();
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
        private static readonly string[] ArtTypeNames =
        {
            "UnityEngine.Texture2D:.png.jpg.jpeg.tga.psd.bmp.exr.hdr.tif.tiff", "UnityEngine.AudioClip:.wav.mp3.ogg.aif.aiff",
            "UnityEngine.Material:.mat", "UnityEngine.AnimationClip:.anim", "UnityEngine.RuntimeAnimatorController:.controller",
            "UnityEngine.Mesh:.mesh.obj", "UnityEngine.Shader:.shader", "UnityEngine.Font:.ttf.otf"
        };

        static AssetFiles() { EngineLoop.OnReset += ClearCache; }

        /// <summary>Folder the addresses are relative to (the binaries' folder by default).</summary>
        public static string Root { get; set; } = AppContext.BaseDirectory;

        public static bool Exists(string address) => !string.IsNullOrEmpty(address) && File.Exists(FullPath(address));

        /// <summary>Forgets loaded assets so the next load reads the files again (also on EngineLoop.Reset).</summary>
        public static void ClearCache() => Cache.Clear();

        /// <summary>
        /// The asset at the address as the type (cached): a prefab's template GameObject (or its root component of a component type),
        /// a .asset's ScriptableObject, a TextAsset for other files, a blank placeholder for art types. A missing non-art file throws.
        /// </summary>
        public static object Load(string address, Type type)
        {
            if (string.IsNullOrEmpty(address)) throw new ArgumentException("Empty asset address.");
            type ??= typeof(Object);
            string path = FullPath(address);
            string ext = Path.GetExtension(path).ToLowerInvariant();
            Type art = IsArtType(type) ? type : (type == typeof(Object) ? ArtTypeForExtension(ext) : null);
            // Art is never read from disk: a blank object of the art type is returned even when
            // the file does not exist, whereas Unity imports the file's real pixels, samples or
            // mesh data.
            if (art != null) return Placeholder(address, art);

            object asset;
            if (!Cache.TryGetValue(path, out asset))
            {
                if (!File.Exists(path)) throw new FileNotFoundException($"Asset file not found: {address}", path);
                // Prefab and .asset files are parsed as JSON in the layout that BuildNode and
                // LoadScriptableObject read, not as Unity's serialized YAML.
                if (ext == ".prefab") asset = LoadPrefab(path, address);
                else if (ext == ".asset") asset = LoadScriptableObject(path, address, type);
                else
                {
                    // Any file that is not art, a prefab or a .asset becomes a TextAsset here,
                    // whereas Unity imports only certain text extensions, such as .txt, .json,
                    // .xml and .bytes, as TextAsset.
                    asset = new TextAsset(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) };
                    Cache[path] = asset;
                }
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (!type.IsInstanceOfType(asset)) throw new InvalidCastException($"Asset {address} is a {asset.GetType().Name}, not a {type.Name}.");
            return asset;
        }

        private static string FullPath(string address) =>
            Path.GetFullPath(Path.Combine(Root, address.Replace('\\', '/').TrimStart('/')));

        /// <summary>Art types are the engine's own asset types (textures, sprites, audio, materials, meshes, clips, fonts...): never files.</summary>
        internal static bool IsArtType(Type type) =>
            typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(AssetFiles).Assembly && type != typeof(Object)
            && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !typeof(TextAsset).IsAssignableFrom(type);

        internal static Type ArtTypeForExtension(string ext)
        {
            if (string.IsNullOrEmpty(ext)) return null;
            foreach (var entry in ArtTypeNames)
            {
                int colon = entry.IndexOf(':');
                if ((entry.Substring(colon + 1) + ".").Contains(ext + ".")) return FindType(entry.Substring(0, colon));
            }
            return null;
        }

        internal static bool IsArtAddress(string address) => ArtTypeForExtension(Path.GetExtension(address ?? "").ToLowerInvariant()) != null;

        private static object Placeholder(string address, Type type)
        {
            if (type.IsAbstract || type.FullName == "UnityEngine.Texture") type = FindType("UnityEngine.Texture2D") ?? type;
            string key = FullPath(address) + "|" + type.FullName;
            if (Cache.TryGetValue(key, out var cached)) return cached;
            var blank = Blank(type);
            blank.name = Path.GetFileNameWithoutExtension(address);
            Cache[key] = blank;
            return blank;
        }

        private static Object Blank(Type type)
        {
            using (EngineLoop.AssetScope())
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return (Object)Activator.CreateInstance(type, true);
                return (Object)CreateWithDefaults(type);
            }
        }

        private static object CreateWithDefaults(Type type)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Array.Sort(ctors, (a, b) => a.GetParameters().Length.CompareTo(b.GetParameters().Length));
            foreach (var c in ctors)
            {
                var ps = c.GetParameters();
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                    args[i] = ps[i].ParameterType == typeof(int) ? 4 : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
                try { return c.Invoke(args); } catch (Exception) { }
            }
            throw new InvalidOperationException("Cannot make a placeholder " + type.FullName);
        }

        /// <summary>A type by full name across loaded assemblies, loading the game's assemblies if needed.</summary>
        public static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName)) return null;
            if (Types.TryGetValue(fullName, out var t)) return t;
            t = Search(fullName);
            if (t == null)
            {
                foreach (var name in new[] { "BrickGame", "UniFramework" })
                {
                    try { Assembly.Load(name); } catch (Exception) { }
                }
                t = Search(fullName);
            }
            if (t != null) Types[fullName] = t;
            return t;
        }

        private static Type Search(string fullName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t;
                try { t = asm.GetType(fullName, false); } catch (Exception) { continue; }
                if (t != null) return t;
            }
            return null;
        }

        private static JObject ReadJson(string path)
        {
            try { return JObject.Parse(File.ReadAllText(path)); }
            catch (Exception e) { throw new InvalidDataException($"Bad asset JSON in {path}: {e.Message}", e); }
        }

        // ---- .asset ----------------------------------------------------------------------------------

        private static ScriptableObject LoadScriptableObject(string path, string address, Type requested)
        {
            var json = ReadJson(path);
            string typeName = (string)json["type"];
            Type type = typeName != null ? FindType(typeName) : requested;
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
                throw new InvalidDataException($"{address}: unknown ScriptableObject type '{typeName ?? requested?.FullName}'.");
            ScriptableObject so;
            using (EngineLoop.AssetScope())
            {
                so = ScriptableObject.CreateInstance(type);
                so.name = Path.GetFileNameWithoutExtension(path);
                Cache[path] = so;
                var ctx = new Context(address, null);
                if (json["fields"] is JObject fields) SetFields(so, fields, ctx);
                FillDefaults(so, 0);
            }
            return so;
        }

        // ---- .prefab ---------------------------------------------------------------------------------

        private sealed class Context
        {
            public readonly string Address;
            public GameObject Root;
            public readonly List<KeyValuePair<object, JObject>> Pending = new List<KeyValuePair<object, JObject>>();
            public Context(string address, GameObject root) { Address = address; Root = root; }
        }

        private static GameObject LoadPrefab(string path, string address)
        {
            var json = ReadJson(path);
            var ctx = new Context(address, null);
            GameObject root;
            using (EngineLoop.AssetScope())
            {
                root = BuildNode(json, null, ctx, Path.GetFileNameWithoutExtension(path));
                Cache[path] = root;
                foreach (var p in ctx.Pending)
                {
                    SetFields(p.Key, p.Value, ctx);
                    if (p.Key.GetType().Assembly != typeof(AssetFiles).Assembly) FillDefaults(p.Key, 0);
                }
            }
            return root;
        }

        private static readonly string[] RectOrder = { "anchorMin", "anchorMax", "pivot", "sizeDelta", "anchoredPosition" };

        private static GameObject BuildNode(JObject node, Transform parent, Context ctx, string defaultName)
        {
            var go = new GameObject((string)node["name"] ?? defaultName);
            if (ctx.Root == null) ctx.Root = go;
            if (parent != null) go.transform.SetParent(parent, false);

            if (node["rect"] is JObject rect)
            {
                var rt = go.GetComponent<RectTransform>() ?? (RectTransform)go.AddComponent(typeof(RectTransform));
                foreach (var name in RectOrder)
                    if (rect[name] != null) SetMember(rt, name, rect[name], ctx);
                foreach (var prop in rect.Properties())
                    if (Array.IndexOf(RectOrder, prop.Name) < 0) SetMember(rt, prop.Name, prop.Value, ctx);
            }
            var tr = go.transform;
            if (node["localPosition"] != null) tr.localPosition = (Vector3)Convert(node["localPosition"], typeof(Vector3), ctx);
            if (node["position"] != null) tr.position = (Vector3)Convert(node["position"], typeof(Vector3), ctx);
            if (node["localRotation"] != null) tr.localEulerAngles = (Vector3)Convert(node["localRotation"], typeof(Vector3), ctx);
            if (node["rotation"] != null) tr.eulerAngles = (Vector3)Convert(node["rotation"], typeof(Vector3), ctx);
            if (node["scale"] != null) tr.localScale = ToScale(node["scale"], ctx);
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] is JToken layer)
            {
                if (layer.Type == JTokenType.Integer) go.layer = (int)layer;
                else
                {
                    int l = LayerMask.NameToLayer((string)layer);
                    if (l < 0) Debug.LogWarning($"{ctx.Address}: unknown layer '{layer}'.");
                    go.layer = Math.Max(0, l);
                }
            }

            var claimed = new List<Component>();
            if (node["components"] is JArray comps)
                foreach (var entry in comps)
                {
                    if (!(entry is JObject c)) continue;
                    string typeName = (string)c["type"];
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                        throw new InvalidDataException($"{ctx.Address}: unknown component type '{typeName}' on {go.name}.");
                    Component comp = null;
                    foreach (var existing in go.GetComponents(type))
                        if (existing.GetType() == type && !claimed.Contains(existing)) { comp = existing; break; }
                    if (comp == null) comp = go.AddComponent(type);
                    claimed.Add(comp);
                    if (c["enabled"] != null && comp is Behaviour b) b.enabled = (bool)c["enabled"];
                    if (c["fields"] is JObject f) ctx.Pending.Add(new KeyValuePair<object, JObject>(comp, f));
                }

            if (node["children"] is JArray children)
                foreach (var child in children)
                    if (child is JObject co) BuildNode(co, go.transform, ctx, "GameObject");

            if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
            return go;
        }

        private static Vector3 ToScale(JToken token, Context ctx)
        {
            if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
            {
                float s = (float)token;
                return new Vector3(s, s, s);
            }
            return (Vector3)Convert(token, typeof(Vector3), ctx);
        }
    }
}
