// Stand-in for Unity's Input, LayerMask and Resources (UnityEngine core module), written from the project's callers.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Pointer state set by the host (SetPointer) or the EventSystem stand-in; a press or release counts as "Down"/"Up" in the frame that sees it first.</summary>
    public static class Input
    {
        private static bool s_Down;
        private static int s_PressFrame = -1, s_ReleaseFrame = -1;

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        public static void SetPointer(Vector2 position, bool down)
        {
            mousePosition = new Vector3(position.x, position.y, 0f);
            int frame = Time.frameCount + (EngineLoop.InFrame ? 0 : 1);
            if (down && !s_Down) s_PressFrame = frame;
            if (!down && s_Down) s_ReleaseFrame = frame;
            s_Down = down;
        }

        /// <summary>
        /// Only button 0 is tracked in this stub, so any other button always reads false. Unity
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (s_Down || s_ReleaseFrame == Time.frameCount);
        public static bool GetMouseButtonDown(int button) => button == 0 && s_PressFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_ReleaseFrame == Time.frameCount;

        internal static void ResetState()
        {
            s_Down = false;
            s_PressFrame = s_ReleaseFrame = -1;
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    /// <summary>Layers: Unity's built-in ones and the project's own (from its NameToLayer/GetMask calls), from 6 up.</summary>
    public struct LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this stub. Unity reads them from the project's settings.
        /// </summary>
        private static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI",
            "Ball", "CubeCell", "Guns", "TirggerCell", "Wall", "WallBottom",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
        };

        private int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    /// <summary>Resources.Load reads "Assets/Resources/&lt;path&gt;.&lt;ext&gt;" through the asset file loader.</summary>
    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".prefab", ".asset", ".json", ".txt", ".bytes", ".xml", ".csv" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = "Assets/Resources/" + path;
            foreach (var ext in s_Extensions)
                if (AssetFiles.Exists(basePath + ext)) return AssetFiles.Load(basePath + ext, systemTypeInstance) as Object;
            if (AssetFiles.Exists(basePath)) return AssetFiles.Load(basePath, systemTypeInstance) as Object;
            try { return AssetFiles.Load(basePath, systemTypeInstance) as Object; }
            catch (Exception e) when (e is FileNotFoundException || e is InvalidCastException || e is ArgumentException) { return null; }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // This stub completes the operation before returning it. Unity unloads over later
            // frames and completes the operation then.
            op.Complete();
            return op;
        }
    }
}
