// Stand-in for Unity's GameObject (UnityEngine core module), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal int m_OwnScene;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_IsAsset = EngineLoop.InAssetScope;
            m_OwnScene = SceneManager.ActiveHandle;
            var t = new Transform();
            Attach(t);
            if (!m_IsAsset) EngineLoop.RegisterGameObject(this);
            if (components != null) foreach (var c in components) AddComponent(c);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        private int m_Layer;
        public int layer
        {
            get => m_Layer;
            set { if (value < 0 || value > 31) Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); else m_Layer = value; }
        }
        /// <summary>
        /// This stub stores any non-empty string as given, and null or empty becomes "Untagged".
        /// Unity throws when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// This stub only compares strings. Unity also logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.gameObject.m_ActiveSelf) return false; return true; }
        }
        public Scene scene => m_IsAsset ? default : new Scene(m_Transform.root.gameObject.m_OwnScene);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            if (!m_IsAsset && before != activeInHierarchy) Lifecycle.HierarchyActiveChanged(this, !before);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t) { m_Transform = t; m_Components.Insert(0, c); }
            else m_Components.Add(c);
            if (!m_IsAsset && c is MonoBehaviour mb) EngineLoop.RegisterBehaviour(mb);
        }

        // ---- components ---------------------------------------------------------------------------
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: '" + type + "' is not a Component type."); return null; }
            if (typeof(RectTransform).IsAssignableFrom(type)) return EnsureRectTransform();
            if (typeof(Transform).IsAssignableFrom(type)) { Debug.LogError("Can't add a second Transform to " + name); return null; }
            if (type.IsAbstract || type.IsInterface) { Debug.LogError("Can't add abstract component type " + type.Name + " to " + name); return null; }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true))
                if (GetComponent(type) != null) { Debug.LogWarning("Can't add " + type.Name + " to " + name + ": it already has one."); return null; }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (!m_IsAsset && c is MonoBehaviour mb && activeInHierarchy) Lifecycle.Wake(mb);
            return c;
        }

        /// <summary>Replaces the plain Transform by a RectTransform, keeping its place in the hierarchy.</summary>
        internal RectTransform EnsureRectTransform()
        {
            if (m_Transform is RectTransform existing) return existing;
            var old = m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var child in old.m_Children) { child.m_Parent = rt; rt.m_Children.Add(child); }
            old.m_Children.Clear();
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.localPosition = old.m_LocalPosition;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public bool TryGetComponent(Type type, out Component component) { component = GetComponent(type); return component != null; }
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(type.IsInstanceOfType).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(m_Components.OfType<T>()); }

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var go in m_Transform.SelfAndDescendants(includeInactive))
            {
                var c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => m_Transform.SelfAndDescendants(includeInactive).SelectMany(g => g.m_Components.OfType<T>()).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => m_Transform.SelfAndDescendants(includeInactive).SelectMany(g => g.m_Components.Where(type.IsInstanceOfType)).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.m_Components.OfType<T>());
            return list.ToArray();
        }

        // ---- messages -----------------------------------------------------------------------------
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var go in m_Transform.SelfAndDescendants(false).ToArray()) any |= Messages.Send(go, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // ---- static lookups -----------------------------------------------------------------------
        /// <summary>Active scene object by name, or by path ("A/B", "/Root/B" for a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[0]) continue;
                if (rootOnly && go.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.m_Transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// For a tag no object carries, this stub returns an empty array. Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();

        /// <summary>A GameObject with the primitive's renderer and collider stand-ins (added by type name when present).</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            string collider = type == PrimitiveType.Sphere ? "SphereCollider" : type == PrimitiveType.Cube ? "BoxCollider"
                : type == PrimitiveType.Plane || type == PrimitiveType.Quad ? "MeshCollider" : "CapsuleCollider";
            foreach (var n in new[] { "MeshFilter", "MeshRenderer", collider })
            {
                // Component types missing from this assembly are skipped, so the object can end up
                // with no renderer or collider. Unity always adds the mesh filter, renderer and
                // collider and gives the filter its built-in mesh.
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }
    }
}
