// Stand-in for Unity's player loop (no Unity counterpart by this name): the frame loop, hooks, SynchronizationContext and object registry that the host and tests drive.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum LoopPhase { Initialization, EarlyUpdate, FixedUpdate, PreUpdate, Update, PreLateUpdate, PostLateUpdate, EndOfFrame }

    /// <summary>
    /// Drives the stand-in engine. Frame order: advance Time, Initialization hooks, EarlyUpdate hooks, fixed steps
    /// (FixedUpdate, FixedUpdate hooks, WaitForFixedUpdate coroutines), PreUpdate hooks, pending Start calls, Update,
    /// Update hooks, SynchronizationContext queue, coroutines, LateUpdate, PreLateUpdate hooks, PostLateUpdate hooks,
    /// WaitForEndOfFrame coroutines, EndOfFrame hooks, deferred destroys.
    /// </summary>
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 60f;

        private static readonly Dictionary<LoopPhase, List<Action>> s_Hooks = Enum.GetValues(typeof(LoopPhase)).Cast<LoopPhase>().ToDictionary(p => p, p => new List<Action>());
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        [ThreadStatic] private static int s_AssetDepth;
        private static EngineSynchronizationContext s_Context = new EngineSynchronizationContext();
        internal static int s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
        private static bool s_InFrame;

        /// <summary>Raised at the end of Reset, for other stand-ins that keep their own state.</summary>
        public static event Action OnReset;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>URLs given to Application.OpenURL.</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool InFrame => s_InFrame;
        public static SynchronizationContext SyncContext => s_Context;

        // ---- hooks -------------------------------------------------------------------------------
        public static void AddHook(LoopPhase phase, Action tick) { lock (s_Hooks) s_Hooks[phase].Add(tick); }
        public static void RemoveHook(LoopPhase phase, Action tick) { lock (s_Hooks) s_Hooks[phase].Remove(tick); }

        // ---- asset scope -------------------------------------------------------------------------
        /// <summary>GameObjects, components and ScriptableObjects made inside are assets: no scene, no lifecycle, never found by Find*.</summary>
        public static IDisposable AssetScope() { s_AssetDepth++; return new Scope(); }
        public static bool InAssetScope => s_AssetDepth > 0;

        private sealed class Scope : IDisposable
        {
            private bool m_Disposed;
            public void Dispose() { if (m_Disposed) return; m_Disposed = true; if (s_AssetDepth > 0) s_AssetDepth--; }
        }

        // ---- reset ---------------------------------------------------------------------------------
        /// <summary>Destroys every scene and DontDestroyOnLoad object, resets Time, Application, Screen, Input, PlayerPrefs,
        /// Random and the scenes (active = empty "Launcher"), and installs a fresh SynchronizationContext on this thread. Hooks stay.</summary>
        public static void Reset(string persistentDataPath)
        {
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            s_Context = new EngineSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(s_Context);
            s_AssetDepth = 0;
            foreach (var go in s_GameObjects.ToArray())
                if (Object.IsAlive(go) && go.transform.m_Parent == null) DestroyNow(go);
            foreach (var so in s_ScriptableObjects.ToArray()) so.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_PendingDestroy.Clear();
            s_ScriptableObjects.Clear();
            Coroutines.Clear();
            Time.ResetClock();
            Directory.CreateDirectory(persistentDataPath);
            Application.ResetState(persistentDataPath);
            Screen.ResetState();
            Input.ResetState();
            PlayerPrefs.Load();
            Random.InitState(0);
            SceneManager.ResetState();
            QuitRequested = false;
            OpenedUrls.Clear();
            OnReset?.Invoke();
        }

        // ---- running ------------------------------------------------------------------------------
        public static void Frame()
        {
            if (s_InFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
            s_InFrame = true;
            s_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(s_Context);
            try
            {
                Time.Advance();
                SceneManager.ProcessPending();
                RunHooks(LoopPhase.Initialization);
                RunHooks(LoopPhase.EarlyUpdate);
                while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6 && Time.fixedDeltaTime > 0f)
                {
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixedStep = true;
                    try
                    {
                        RunBehaviours("FixedUpdate");
                        RunHooks(LoopPhase.FixedUpdate);
                        Coroutines.RunFixed();
                    }
                    finally { Time.s_InFixedStep = false; }
                }
                RunHooks(LoopPhase.PreUpdate);
                // Start runs after the fixed steps, so a newly enabled script gets no FixedUpdate
                // in the frame it starts; Unity calls Start before that frame's first FixedUpdate.
                RunStarts();
                RunBehaviours("Update");
                RunHooks(LoopPhase.Update);
                s_Context.Drain();
                Coroutines.RunUpdatePhase();
                RunBehaviours("LateUpdate");
                RunHooks(LoopPhase.PreLateUpdate);
                RunHooks(LoopPhase.PostLateUpdate);
                Coroutines.RunEndOfFrame();
                RunHooks(LoopPhase.EndOfFrame);
                ProcessDestroys();
            }
            finally
            {
                s_InFrame = false;
                if (!ReferenceEquals(previous, s_Context)) SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>Runs frames for that much simulated (unscaled) time.</summary>
        public static void RunSeconds(float s) => RunFrames((int)Math.Ceiling(s / FrameStep - 1e-4));

        /// <summary>Runs frames until cond holds (checked before each frame) or maxSeconds of simulated time passed.</summary>
        public static bool RunUntil(Func<bool> cond, float maxSeconds)
        {
            int max = (int)Math.Ceiling(maxSeconds / FrameStep - 1e-4);
            for (int i = 0; i < max; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var mb in ActiveBehaviours()) Messages.Invoke(mb, "OnApplicationPause", paused, true);
        }

        public static void SendApplicationQuit()
        {
            foreach (var mb in ActiveBehaviours()) Messages.Invoke(mb, "OnApplicationQuit");
            Application.RaiseQuitting();
        }

        private static MonoBehaviour[] ActiveBehaviours() => s_Behaviours.Where(mb => Object.IsAlive(mb) && mb.m_EnabledCalled).ToArray();

        private static void RunHooks(LoopPhase phase)
        {
            Action[] hooks;
            lock (s_Hooks) hooks = s_Hooks[phase].ToArray();
            foreach (var h in hooks)
            {
                try { h(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static void RunStarts()
        {
            var list = s_PendingStart.ToArray();
            s_PendingStart.Clear();
            foreach (var mb in list)
            {
                mb.m_StartQueued = false;
                if (!Object.IsAlive(mb) || mb.m_Started || !mb.m_EnabledCalled) continue;
                mb.m_Started = true;
                Messages.Invoke(mb, "Start");
            }
        }

        private static void RunBehaviours(string message)
        {
            int n = s_Behaviours.Count;
            for (int i = 0; i < n && i < s_Behaviours.Count; i++)
            {
                var mb = s_Behaviours[i];
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledCalled) continue;
                if (Messages.Find(mb.GetType(), message) != null) Messages.Invoke(mb, message);
            }
        }

        // ---- registry (used by the object model) ----------------------------------------------------
        internal static void RegisterGameObject(GameObject go) => s_GameObjects.Add(go);
        internal static void RegisterBehaviour(MonoBehaviour mb) => s_Behaviours.Add(mb);
        internal static void RegisterScriptableObject(ScriptableObject so) { if (!InAssetScope) s_ScriptableObjects.Add(so); }
        internal static void QueueStart(MonoBehaviour mb) => s_PendingStart.Add(mb);
        internal static IEnumerable<GameObject> SceneObjects() => s_GameObjects.Where(g => !g.m_Destroyed && !g.m_IsAsset).ToArray();
        internal static IEnumerable<ScriptableObject> ScriptableObjects() => s_ScriptableObjects.Where(s => !s.m_Destroyed).ToArray();

        internal static void ScheduleDestroy(Object obj, float delay) => s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));

        private static void ProcessDestroys()
        {
            for (int round = 0; round < 100 && s_PendingDestroy.Count > 0; round++)
            {
                var due = s_PendingDestroy.Where(p => p.Value <= Time.s_Time + 1e-6).ToArray();
                if (due.Length == 0) break;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.s_Time + 1e-6);
                foreach (var p in due) DestroyNow(p.Key);
            }
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_ScriptableObjects.RemoveAll(s => s.m_Destroyed);
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy (for what had woken), detach, fake null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj) || obj.m_Dying) return;
            obj.m_Dying = true;
            switch (obj)
            {
                case GameObject go:
                {
                    var tree = go.transform.SelfAndDescendants(true).ToArray();
                    foreach (var g in tree) g.m_Dying = true;
                    if (!go.m_IsAsset)
                    {
                        foreach (var g in tree)
                            foreach (var c in g.m_Components.ToArray())
                                if (c is MonoBehaviour mb && mb.m_EnabledCalled && !mb.m_Destroyed) Lifecycle.Disable(mb, true);
                        foreach (var g in tree)
                            foreach (var c in g.m_Components.ToArray())
                                if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) { mb.m_Dying = true; Messages.Invoke(mb, "OnDestroy"); }
                    }
                    var t = go.transform;
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                    foreach (var g in tree)
                    {
                        foreach (var c in g.m_Components)
                        {
                            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
                            c.m_Destroyed = true;
                        }
                        g.m_Destroyed = true;
                    }
                    break;
                }
                case Component c:
                {
                    var go = c.gameObject;
                    if (c is MonoBehaviour mb && go != null && !go.m_IsAsset)
                    {
                        if (mb.m_EnabledCalled) Lifecycle.Disable(mb, true);
                        if (mb.m_Awoken) Messages.Invoke(mb, "OnDestroy");
                        Coroutines.StopAll(mb);
                    }
                    go?.m_Components.Remove(c);
                    c.m_Destroyed = true;
                    break;
                }
                case ScriptableObject so:
                    Messages.Invoke(so, "OnDisable");
                    Messages.Invoke(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        /// <summary>Turns a tree built as an asset (inside AssetScope or by Instantiate) into scene objects and wakes it.</summary>
        internal static void PromoteToScene(GameObject root, int sceneHandle)
        {
            var tree = root.transform.SelfAndDescendants(true).ToArray();
            foreach (var g in tree)
            {
                g.m_IsAsset = false;
                g.m_OwnScene = sceneHandle;
                s_GameObjects.Add(g);
                foreach (var c in g.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            }
            foreach (var g in tree)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && Object.IsAlive(mb) && g.activeInHierarchy) Lifecycle.Wake(mb);
        }

        /// <summary>Runs posted continuations on the main thread inside the frame; Send from the main thread runs inline.</summary>
        private sealed class EngineSynchronizationContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> m_Queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();

            public override void Post(SendOrPostCallback d, object state) => m_Queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread.ManagedThreadId == s_MainThreadId) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    Exception error = null;
                    Post(s => { try { d(s); } catch (Exception e) { error = e; } finally { done.Set(); } }, state);
                    done.Wait();
                    if (error != null) throw new System.Reflection.TargetInvocationException(error);
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>Runs what was queued when the drain began (work posted meanwhile waits for the next frame).</summary>
            public void Drain()
            {
                int n = m_Queue.Count;
                for (int i = 0; i < n && m_Queue.TryDequeue(out var item); i++)
                {
                    try { item.Key(item.Value); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
