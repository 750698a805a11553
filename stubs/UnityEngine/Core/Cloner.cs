// Stand-in for Unity's Object.Instantiate copying and its serialization field rules (UnityEngine core module), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Which fields Unity serializes: public or [SerializeField]/[SerializeReference], not static/readonly/const/[NonSerialized], of a serializable type.</summary>
    internal static class SerializationRules
    {
        internal static readonly Assembly StubAssembly = typeof(Object).Assembly;
        private static readonly Type[] s_EngineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        public static bool IsEngineBase(Type t) => t == null || Array.IndexOf(s_EngineBases, t) >= 0;

        public static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            bool byRef = f.IsDefined(typeof(SerializeReference), false);
            if (!f.IsPublic && !byRef && !f.IsDefined(typeof(SerializeField), false)) return false;
            return byRef || IsSerializableType(f.FieldType, true);
        }

        public static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t == typeof(object)) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsInterface || t.IsAbstract && !typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            if (t.Assembly == StubAssembly) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Fields to copy: all instance fields of stand-in (Stubs) classes, the serialized ones of project classes.</summary>
        public static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == StubAssembly ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerializedField(f))
                        yield return f;
        }

        public static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    /// <summary>Object.Instantiate: deep copy of serialized state with references inside the copied tree remapped into the copy.</summary>
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)SerializationRules.NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject && !EngineLoop.InAssetScope) { Messages.Invoke(copy, "Awake"); Messages.Invoke(copy, "OnEnable"); }
                return copy;
            }

            GameObject root;
            using (EngineLoop.AssetScope())
            {
                root = CopyTree(srcGo, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            var st = srcGo.transform;
            if ((parent == null || worldPositionStays) && st.m_Parent != null)
            {
                t.rotation = st.rotation;
                t.localScale = st.lossyScale;
                t.position = st.position;
            }
            if (parent != null) t.SetParent(parent, worldPositionStays);
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            bool staysAsset = EngineLoop.InAssetScope || parent != null && parent.gameObject.m_IsAsset;
            if (!staysAsset) EngineLoop.PromoteToScene(root, parent != null ? parent.root.gameObject.m_OwnScene : SceneManager.ActiveHandle);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isStatic = src.isStatic, hideFlags = src.hideFlags };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            var st = src.transform;
            var t = st is RectTransform srt ? go.EnsureRectTransform().CopyLayout(srt) : go.transform;
            map[st] = t;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (!(st is RectTransform)) t.m_LocalPosition = st.m_LocalPosition;
            if (parentCopy != null) { t.m_Parent = parentCopy; parentCopy.m_Children.Add(t); }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                var nc = (Component)SerializationRules.NewInstance(c.GetType());
                go.Attach(nc);
                map[c] = nc;
                if (c is Behaviour b) ((Behaviour)nc).enabled = b.enabled;
            }
            foreach (var child in st.m_Children.ToArray()) CopyTree(child.gameObject, t, map);
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializationRules.CopiedFields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, depth, f.DeclaringType.Assembly == SerializationRules.StubAssembly);
                if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth, bool stubContext)
        {
            if (value == null) return null;
            var t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate || depth > 10) return Skip;
            // A new instance of the event's type is returned, and nothing is carried over from the
            // original event, so listeners set up in the inspector are lost. Unity's Instantiate,
            // by contrast, copies those persistent listeners and drops only the ones added at
            // runtime.
            if (value is UnityEventBase) return SerializationRules.NewInstance(t);
            if (value is Array arr && t.GetArrayRank() == 1)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CopyValue(arr.GetValue(i), map, depth + 1, stubContext);
                    if (ReferenceEquals(e, Skip)) return Skip;
                    copy.SetValue(e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)SerializationRules.NewInstance(t);
                foreach (var item in (IList)value)
                {
                    var e = CopyValue(item, map, depth + 1, stubContext);
                    if (ReferenceEquals(e, Skip)) return Skip;
                    list.Add(e);
                }
                return list;
            }
            if (value is IDictionary dict)
            {
                if (!stubContext) return Skip;
                var copy = (IDictionary)SerializationRules.NewInstance(t);
                foreach (DictionaryEntry e in dict)
                {
                    var v = CopyValue(e.Value, map, depth + 1, true);
                    if (ReferenceEquals(v, Skip)) return Skip;
                    copy[e.Key] = v;
                }
                return copy;
            }
            // Engine data types (AnimationCurve, ...) in a project's serialized field are copied; inside stand-ins only [Serializable] data is.
            bool serializable = !(t.Namespace ?? "").StartsWith("System")
                && (t.IsDefined(typeof(SerializableAttribute), false) || !stubContext && t.Assembly == SerializationRules.StubAssembly);
            if (!serializable) return t.IsValueType && stubContext ? value : Skip;
            if (t.IsValueType && !t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => !f.FieldType.IsValueType)) return value;
            var clone = t.IsValueType ? value : SerializationRules.NewInstance(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
