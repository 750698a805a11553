// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>An operation that completes on a later frame; yieldable from coroutines.</summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        private bool m_IsDone;

        public virtual bool isDone => m_IsDone;
        public virtual float progress { get; protected internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        /// <summary>Called at once when already done, as Unity does.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else m_Completed += value; }
            remove => m_Completed -= value;
        }

        /// <summary>Marks the operation done (progress 1) and fires completed.</summary>
        protected internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
            var c = m_Completed;
            m_Completed = null;
            try { c?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public int handle => m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
        public string path => m_Handle == 0 ? "" : "Assets/Scenes/" + name + ".unity";
        /// <summary>
        /// This stub always gives -1 here, while Unity gives the scene's index in the build
        /// settings and -1 only for scenes not added there.
        /// </summary>
        public int buildIndex => -1;
        public bool isLoaded => SceneManager.IsLoaded(m_Handle);
        public bool IsValid() => m_Handle != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return EngineLoop.SceneObjects().Where(g => g.transform.m_Parent == null && g.m_OwnScene == h).ToArray();
        }

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
    }

    /// <summary>
    /// Scenes are not written: loading a scene by name destroys the current scene's objects (not DontDestroyOnLoad ones)
    /// and makes what every scene of the game starts with, "Camera Root" holding "Main Camera".
    /// </summary>
    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = 1;
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { DontDestroyOnLoadHandle, "DontDestroyOnLoad" } };
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();
        private static int s_NextHandle = 2;
        internal static int ActiveHandle { get; private set; }

        static SceneManager() { ActiveHandle = NewScene("Launcher").handle; }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>
        /// This stub always reports one scene, even after an additive load, while Unity counts
        /// every scene that is currently loaded.
        /// </summary>
        public static int sceneCount => 1;
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        /// <summary>
        /// Only the active scene is matched here, and any other name gives an invalid default
        /// Scene; Unity searches all loaded scenes.
        /// </summary>
        public static Scene GetSceneByName(string name) => NameOf(ActiveHandle) == name ? GetActiveScene() : default;

        internal static string NameOf(int handle) => s_Names.TryGetValue(handle, out var n) ? n : "";
        internal static bool IsLoaded(int handle) => handle == ActiveHandle || handle == DontDestroyOnLoadHandle;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Load(sceneName, mode);

        /// <summary>Loads on the next frame; with allowSceneActivation false it stops at progress 0.9 until allowed.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // The mode argument is ignored: ProcessPending always loads the queued scene with
            // LoadSceneMode.Single, while Unity honours an Additive request.
            var op = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void ProcessPending()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (!p.Value.allowSceneActivation) { p.Value.progress = 0.9f; continue; }
                s_Pending.Remove(p);
                Load(p.Key, LoadSceneMode.Single);
                p.Value.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineLoop.SceneObjects())
                    if (go.transform.m_Parent == null && go.m_OwnScene != DontDestroyOnLoadHandle) EngineLoop.DestroyNow(go);
                s_Names.Remove(old.handle);
            }
            var scene = NewScene(sceneName);
            // The new scene becomes active here in both modes, while Unity leaves the active scene
            // unchanged after an additive load.
            ActiveHandle = scene.handle;
            if (mode == LoadSceneMode.Single)
            {
                Invoke(() => sceneUnloaded?.Invoke(old));
                Invoke(() => activeSceneChanged?.Invoke(old, scene));
            }
            var root = new GameObject("Camera Root");
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.SetParent(root.transform, false);
            cam.transform.position = new Vector3(0f, 0f, -10f);
            cam.AddComponent<Camera>();
            Invoke(() => sceneLoaded?.Invoke(scene, mode));
        }

        private static Scene NewScene(string name)
        {
            int h = s_NextHandle++;
            s_Names[h] = name;
            return new Scene(h);
        }

        private static void Invoke(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void ResetState()
        {
            s_Pending.Clear();
            foreach (var h in s_Names.Keys.Where(k => k != DontDestroyOnLoadHandle).ToArray()) s_Names.Remove(h);
            ActiveHandle = NewScene("Launcher").handle;
        }
    }
}
