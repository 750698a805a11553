// Stand-in for Unity's Canvas, CanvasGroup and RenderMode (UnityEngine, UI module), written from the project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    /// <summary>Root of a UI tree. A root canvas's RectTransform covers the screen (the engine lays it out); this keeps the render settings.</summary>
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] bool m_PixelPerfect;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] int m_SortingLayerID;
        [SerializeField] int m_SortingOrder;
        [SerializeField] int m_TargetDisplay;
        float m_ScaleFactor = 1f;
        float m_ReferencePixelsPerUnit = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public int targetDisplay { get { return m_TargetDisplay; } set { m_TargetDisplay = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value > 0f ? value : m_ScaleFactor; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }

        /// <summary>A nested canvas may override sorting; a root canvas always sorts by itself.</summary>
        public bool overrideSorting { get { return isRootCanvas || m_OverrideSorting; } set { m_OverrideSorting = value; } }

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        /// <summary>The top-most canvas above (or this one).</summary>
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var c = ParentCanvas(); c != null; c = c.ParentCanvas()) root = c;
                return root;
            }
        }

        Canvas ParentCanvas()
        {
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isActiveAndEnabled) return c;
            }
            return null;
        }

        /// <summary>Camera events are seen through: none for overlay, else worldCamera (Camera.main for world space without one).</summary>
        public Camera eventCamera
        {
            get
            {
                var root = rootCanvas;
                if (root.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                if (root.worldCamera != null) return root.worldCamera;
                return root.renderMode == RenderMode.WorldSpace ? Camera.main : null;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Fades and gates the UI below it: alpha, interactable and blocksRaycasts apply to children unless they ignore parent groups.</summary>
    [DisallowMultipleComponent]
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        /// <summary>Whether the groups from t upward let a UI element be interacted with.</summary>
        internal static bool AllowsInteraction(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }
    }
}
