// Stand-in for Unity's Component, Behaviour and MonoBehaviour with their message-method lifecycle (UnityEngine core module), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public bool TryGetComponent(Type type, out Component component) => m_GameObject.TryGetComponent(type, out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => m_GameObject.GetComponentsInChildren(results);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => m_GameObject.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && IsAlive(mb) && !m_GameObject.m_IsAsset && mb.m_Awoken && m_GameObject.activeInHierarchy)
                {
                    if (value && !mb.m_EnabledCalled) Lifecycle.Enable(mb);
                    else if (!value && mb.m_EnabledCalled) Lifecycle.Disable(mb, false);
                }
            }
        }

        public bool isActiveAndEnabled => this is MonoBehaviour mb ? mb.m_EnabledCalled : m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    /// <summary>Script base: Awake, OnEnable, Start, Update, ... are found by name (public or not, on the class or a base class).</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnabledCalled, m_StartQueued;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutineNamed(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, [Internal.DefaultValue("null")] object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            return StartCoroutineNamed(routine, methodName);
        }

        private Coroutine StartCoroutineNamed(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!IsAlive(this) || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in m_Coroutines.ToArray()) if (ReferenceEquals(c.m_Root, routine)) Coroutines.Stop(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) Coroutines.Stop(routine); }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) Coroutines.Stop(c);
        }
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Runs the engine's lifecycle calls in Unity's order.</summary>
    internal static class Lifecycle
    {
        /// <summary>Awake (once), then OnEnable when enabled and active.</summary>
        public static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Invoke(mb, "Awake");
            }
            if (Object.IsAlive(mb) && mb.enabled && !mb.m_EnabledCalled && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        public static void Enable(MonoBehaviour mb)
        {
            mb.m_EnabledCalled = true;
            if (!mb.m_Started && !mb.m_StartQueued) { mb.m_StartQueued = true; EngineLoop.QueueStart(mb); }
            Messages.Invoke(mb, "OnEnable");
        }

        public static void Disable(MonoBehaviour mb, bool deactivating)
        {
            mb.m_EnabledCalled = false;
            if (deactivating) Coroutines.StopAll(mb);
            Messages.Invoke(mb, "OnDisable");
        }

        /// <summary>Brings a tree that became active (Awake/OnEnable) or inactive (OnDisable) up to date.</summary>
        public static void HierarchyActiveChanged(GameObject root, bool nowActive)
        {
            foreach (var go in root.transform.SelfAndDescendants(true).ToArray())
            {
                foreach (var c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !Object.IsAlive(mb)) continue;
                    if (nowActive) { if (go.activeInHierarchy) Wake(mb); }
                    else if (mb.m_EnabledCalled && !go.activeInHierarchy) Disable(mb, true);
                }
            }
        }
    }

    /// <summary>Finds message methods by name (public or not, declared on the class or a base class) and calls them.</summary>
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo> s_Cache = new ConcurrentDictionary<(Type, string, bool), MethodInfo>();
        private static readonly Type[] s_EngineBases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(ScriptableObject), typeof(object) };
        private static readonly object[] s_NoArgs = new object[0];

        /// <summary>The instance method with that name taking no parameter or one (the one-parameter form preferred when an argument is given).</summary>
        public static MethodInfo Find(Type type, string name, bool withArg = false)
        {
            return s_Cache.GetOrAdd((type, name, withArg), key =>
            {
                MethodInfo zero = null, one = null;
                for (var t = key.Item1; t != null && Array.IndexOf(s_EngineBases, t) < 0; t = t.BaseType)
                {
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != key.Item2 || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && zero == null) zero = m;
                        else if (n == 1 && one == null) one = m;
                    }
                    if (zero != null || one != null) break;
                }
                return key.Item3 ? one ?? zero : zero ?? one;
            });
        }

        public static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls the message on the target; exceptions are logged, as Unity does. Returns whether a receiver was found.</summary>
        public static bool Invoke(object target, string name, object arg = null, bool withArg = false)
        {
            var m = Find(target.GetType(), name, withArg);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object[] args = s_NoArgs;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    args = new[] { arg != null && pt.IsInstanceOfType(arg) ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null };
                }
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        /// <summary>SendMessage: every script of an active object that has the method receives it.</summary>
        public static bool Send(GameObject go, string name, object value)
        {
            if (!Object.IsAlive(go) || go.m_IsAsset || !go.activeInHierarchy) return false;
            bool found = false;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && Object.IsAlive(mb)) found |= Invoke(mb, name, value, value != null);
            return found;
        }
    }
}
