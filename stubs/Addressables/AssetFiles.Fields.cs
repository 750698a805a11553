// Stand-in for Unity's serialized-field reading (UnityEngine.StandIn.AssetFiles): JSON "fields" values set by reflection on components and ScriptableObjects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.AddressableAssets;

namespace UnityEngine.StandIn
{
    public static partial class AssetFiles
    {
        private const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static void SetFields(object target, JObject fields, Context ctx)
        {
            foreach (var prop in fields.Properties()) if (prop.Name != "$type") SetMember(target, prop.Name, prop.Value, ctx);
        }

        /// <summary>Sets a serialized field (public or [SerializeField], also a [field: SerializeField] property's backing field) or else a public settable property.</summary>
        private static void SetMember(object target, string name, JToken value, Context ctx)
        {
            var field = FindSerializedField(target.GetType(), name);
            try
            {
                if (field != null) { field.SetValue(target, Convert(value, field.FieldType, ctx)); return; }
                // Falling back to a public settable property goes beyond Unity, whose serializer
                // fills only fields and never calls property setters.
                var prop = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0)
                {
                    prop.SetValue(target, Convert(value, prop.PropertyType, ctx));
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"{ctx.Address}: cannot set {target.GetType().Name}.{name}: {e.Message}");
                return;
            }
            Debug.LogWarning($"{ctx.Address}: {target.GetType().Name} has no serialized field '{name}'.");
        }

        private static FieldInfo FindSerializedField(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var candidate in new[] { name, "<" + name + ">k__BackingField", "m_" + name })
                {
                    var f = t.GetField(candidate, InstanceAll);
                    if (f != null && IsSerialized(f)) return f;
                }
            }
            return null;
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (f.IsPublic) return true;
            foreach (var a in f.GetCustomAttributes(true))
            {
                string n = a.GetType().Name;
                if (n == "SerializeField" || n == "SerializeFieldAttribute" || n == "SerializeReference" || n == "OdinSerializeAttribute") return true;
            }
            return false;
        }

        /// <summary>A JSON value as the given type (see DESIGN.md for the forms).</summary>
        private static object Convert(JToken token, Type type, Context ctx)
        {
            if (token == null || token.Type == JTokenType.Null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (Nullable.GetUnderlyingType(type) is Type inner) return Convert(token, inner, ctx);
            if (type == typeof(object)) return token.ToObject<object>();
            if (typeof(Object).IsAssignableFrom(type)) return ObjectReference(token, type, ctx);
            if (typeof(AssetReference).IsAssignableFrom(type) && token.Type == JTokenType.String)
                return Activator.CreateInstance(type, ((string)token).TrimStart('@'));
            if (type.IsEnum) return ToEnum(token, type);
            if (type == typeof(LayerMask)) return ToLayerMask(token);
            if (type == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            if (type.IsPrimitive || type == typeof(decimal)) return token.ToObject(type);
            if (type == typeof(Color) && token.Type == JTokenType.String && ColorUtilityParse((string)token, out var color)) return color;
            if (type.IsArray)
            {
                var items = token is JArray a ? a : new JArray(token);
                var arr = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Convert(items[i], type.GetElementType(), ctx), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var items = token is JArray a ? a : new JArray(token);
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(Convert(item, type.GetGenericArguments()[0], ctx));
                return list;
            }
            if (token is JArray numbers && type.IsValueType) return FromNumbers(numbers, type);
            if (token is JObject obj && !typeof(IDictionary).IsAssignableFrom(type))
            {
                // A [SerializeReference] value names its own class, as Unity's managed references do.
                object instance = Activator.CreateInstance(obj["$type"] != null ? FindType((string)obj["$type"]) : type, true);
                SetFields(instance, obj, ctx);
                return instance;
            }
            return token.ToObject(type);
        }

        /// <summary>Vector2/3/4, Color, Quaternion (euler when 3 numbers), Rect, Vector2Int... from a number array through the matching constructor.</summary>
        private static object FromNumbers(JArray numbers, Type type)
        {
            if (type == typeof(Quaternion) && numbers.Count == 3)
                return Quaternion.Euler((float)numbers[0], (float)numbers[1], (float)numbers[2]);
            foreach (var ctor in type.GetConstructors())
            {
                var ps = ctor.GetParameters();
                if (ps.Length != numbers.Count) continue;
                bool numeric = true;
                foreach (var p in ps) numeric &= p.ParameterType == typeof(float) || p.ParameterType == typeof(int) || p.ParameterType == typeof(byte);
                if (!numeric) continue;
                var args = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++) args[i] = numbers[i].ToObject(ps[i].ParameterType);
                return ctor.Invoke(args);
            }
            throw new FormatException($"{numbers.Count} numbers do not make a {type.Name}.");
        }

        private static object ToEnum(JToken token, Type type)
        {
            if (token.Type == JTokenType.Integer) return Enum.ToObject(type, (long)token);
            if (token is JArray names) return Enum.Parse(type, string.Join(",", names.Values<string>()), true);
            return Enum.Parse(type, ((string)token).Replace('|', ','), true);
        }

        private static LayerMask ToLayerMask(JToken token)
        {
            if (token.Type == JTokenType.Integer) return (int)token;
            var names = token is JArray a ? a.Values<string>() : new[] { (string)token };
            return LayerMask.GetMask(new List<string>(names).ToArray());
        }

        private static bool ColorUtilityParse(string s, out Color color)
        {
            color = default;
            s = s.TrimStart('#');
            // Only 6 or 8 hex digits are read here, with or without a leading #. Unity's
            // ColorUtility.TryParseHtmlString also takes 3- and 4-digit forms and colour names
            // such as red.
            if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
            if (s.Length == 6) v = (v << 8) | 0xFF;
            color = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }

        /// <summary>"#path" in the same file, "@address" of another file, a placeholder for art types (an object: its data set in place); anything else for a non-art type is reported.</summary>
        private static object ObjectReference(JToken token, Type type, Context ctx)
        {
            string s = token.Type == JTokenType.String ? (string)token : null;
            if (s != null && s.StartsWith("#")) return PathReference(s.Substring(1), type, ctx);
            if (s != null && s.StartsWith("@"))
            {
                try { return Load(s.Substring(1), type); }
                catch (Exception e) { Debug.LogError($"{ctx.Address}: reference {s}: {e.Message}"); return null; }
            }
            if (token is JObject inline && IsArtType(type))
            {
                // Blank art given its plain data in place (a mesh's vertices and uv): a placeholder of its own.
                var art = Blank(type);
                art.name = ctx.Address + "." + type.Name;
                SetFields(art, inline, ctx);
                return art;
            }
            if (IsArtType(type) || type.IsAbstract && type.FullName == "UnityEngine.Texture")
                return Load(string.IsNullOrEmpty(s) ? ctx.Address + "." + type.Name : s, type);
            if (string.IsNullOrEmpty(s)) return null;
            if (s.StartsWith("Assets/")) return ObjectReference("@" + s, type, ctx);
            Debug.LogWarning($"{ctx.Address}: '{s}' is not a reference for a {type.Name} field (use #path or @address).");
            return null;
        }

        private static object PathReference(string path, Type type, Context ctx)
        {
            var root = ctx.Root;
            if (root == null) { Debug.LogWarning($"{ctx.Address}: #{path} has no prefab to look in."); return null; }
            path = path.Trim('/');
            Transform found = null;
            if (path == "" || path == ".") found = root.transform;
            else
            {
                found = root.transform.Find(path);
                if (found == null && (path == root.name || path.StartsWith(root.name + "/")))
                    found = path == root.name ? root.transform : root.transform.Find(path.Substring(root.name.Length + 1));
            }
            if (found == null) { Debug.LogWarning($"{ctx.Address}: no object at #{path}."); return null; }
            if (type == typeof(GameObject) || type == typeof(Object)) return found.gameObject;
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                var c = found.gameObject.GetComponent(type);
                if (c == null) Debug.LogWarning($"{ctx.Address}: #{path} has no {type.Name}.");
                return c;
            }
            return null;
        }

        /// <summary>As Unity's serializer does: null strings, arrays, lists and [Serializable] objects in serialized fields become empty ones.</summary>
        private static void FillDefaults(object target, int depth)
        {
            if (target == null || depth > 7) return;
            for (var t = target.GetType(); t != null && t != typeof(object) && t.Assembly != typeof(AssetFiles).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(InstanceAll))
                {
                    if (!IsSerialized(f)) continue;
                    var ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        if (ft == typeof(string)) value = "";
                        else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                        else if (IsSerializableClass(ft)) value = Activator.CreateInstance(ft, true);
                        else continue;
                        f.SetValue(target, value);
                    }
                    if (IsSerializableClass(ft)) FillDefaults(value, depth + 1);
                    else if (value is IList list && !(value is string))
                        foreach (var item in list)
                            if (item != null && IsSerializableClass(item.GetType())) FillDefaults(item, depth + 1);
                }
        }

        private static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !(t.Namespace ?? "").StartsWith("System") && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsArray
            && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
    }
}
