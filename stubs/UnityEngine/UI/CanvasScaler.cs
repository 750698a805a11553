// Stand-in for Unity's CanvasScaler and GraphicRaycaster (UnityEngine.UI, uGUI package), written from the project's callers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Works out the root canvas's scale factor from the screen size each frame, as Unity's scaler does.</summary>
    [RequireComponent(typeof(Canvas))]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] protected float m_ScaleFactor = 1f;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [Range(0, 1)] [SerializeField] protected float m_MatchWidthOrHeight;
        [SerializeField] protected Unit m_PhysicalUnit = Unit.Points;
        [SerializeField] protected float m_FallbackScreenDPI = 96f;
        [SerializeField] protected float m_DefaultSpriteDPI = 96f;
        [SerializeField] protected float m_DynamicPixelsPerUnit = 1f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public Unit physicalUnit { get { return m_PhysicalUnit; } set { m_PhysicalUnit = value; } }
        public float fallbackScreenDPI { get { return m_FallbackScreenDPI; } set { m_FallbackScreenDPI = value; } }
        public float defaultSpriteDPI { get { return m_DefaultSpriteDPI; } set { m_DefaultSpriteDPI = Mathf.Max(1f, value); } }
        public float dynamicPixelsPerUnit { get { return m_DynamicPixelsPerUnit; } set { m_DynamicPixelsPerUnit = value; } }

        protected override void OnEnable() { Handle(); }
        /// <summary>
        /// Unity's CanvasScaler also has an OnDisable that puts the canvas back to scale factor 1
        /// and 100 reference pixels per unit. This stub has no OnDisable, so a disabled scaler
        /// leaves its last values on the canvas.
        /// </summary>
        protected virtual void Update() { Handle(); }

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            if (canvas.renderMode == RenderMode.WorldSpace)
            {
                canvas.scaleFactor = m_DynamicPixelsPerUnit;
                canvas.referencePixelsPerUnit = m_ReferencePixelsPerUnit;
                return;
            }
            float scale = m_ScaleFactor;
            float refPpu = m_ReferencePixelsPerUnit;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize && m_ReferenceResolution.x > 0f && m_ReferenceResolution.y > 0f)
            {
                float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
                switch (m_ScreenMatchMode)
                {
                    case ScreenMatchMode.Expand: scale = Mathf.Min(w, h); break;
                    case ScreenMatchMode.Shrink: scale = Mathf.Max(w, h); break;
                    default:
                        // Weighted in log space so that width and height count evenly at 0.5.
                        float logW = Mathf.Log(w, 2f), logH = Mathf.Log(h, 2f);
                        scale = Mathf.Pow(2f, Mathf.Lerp(logW, logH, m_MatchWidthOrHeight));
                        break;
                }
            }
            else if (m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
            {
                float targetDpi = m_PhysicalUnit == Unit.Centimeters ? 2.54f : m_PhysicalUnit == Unit.Millimeters ? 25.4f
                    : m_PhysicalUnit == Unit.Inches ? 1f : m_PhysicalUnit == Unit.Points ? 72f : 6f;
                // Unity divides Screen.dpi here and uses fallbackScreenDPI only when Screen.dpi is
                // 0. This stub always uses the fallback, so with Points (72) and the default 96
                // the scale is 96 / 72 ≈ 1.33 on every screen.
                scale = m_FallbackScreenDPI / targetDpi;
                refPpu = m_ReferencePixelsPerUnit * targetDpi / m_DefaultSpriteDPI;
            }
            canvas.scaleFactor = scale;
            canvas.referencePixelsPerUnit = refPpu;
        }
    }

    /// <summary>Marks a canvas as receiving pointer events; the host names the target object itself, so no ray casting is done here.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

        [SerializeField] bool m_IgnoreReversedGraphics = true;
        [SerializeField] BlockingObjects m_BlockingObjects = BlockingObjects.None;
        [SerializeField] protected LayerMask m_BlockingMask;

        public bool ignoreReversedGraphics { get { return m_IgnoreReversedGraphics; } set { m_IgnoreReversedGraphics = value; } }
        public BlockingObjects blockingObjects { get { return m_BlockingObjects; } set { m_BlockingObjects = value; } }
        public LayerMask blockingMask { get { return m_BlockingMask; } set { m_BlockingMask = value; } }
        public Camera eventCamera { get { var c = GetComponent<Canvas>(); return c != null ? c.eventCamera : null; } }
    }
}
