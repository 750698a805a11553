/*
 * Computes in DoAwake the rectangles the adapter components read: screen and safe area in pixels,
 * then the UI total, safe, design and threshold areas in canvas units, plus the notch strips. Init
 * runs screen area, match mode and UI area in that order, because each step reads what the one
 * before it stored. The match mode picked from aspect ratios drives every later branch. It sets
 * the CanvasScaler's matchWidthOrHeight and decides which rect GetUISafeRect returns.
 * DoCanvasAdapter insets UIRoot to the UI safe rect; the getters derive camera sizes and scale
 * rates from the stored rects.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Utils;

namespace UniFramework
{
    // UI自适应核心代码
    public class UIAdapterModule : SingleMonoInstance<UIAdapterModule>
    {
        /// <summary>
        /// When set, DoInitScreenArea takes the safe area from UIModule.GetSimulateNotchScreenRect
        /// instead of the device safe area.
        /// </summary>
        [SerializeField]
        [Header("模拟异形屏")]
        bool m_IsSimulateNotchScreen = false;

        // 设计分辨率
        [SerializeField]
        [Header("设计分辨率")]
        public Vector2 designResolution = new Vector2(750, 1334);

        // 阈值分辨率
        [SerializeField]
        [Header("分辨率阈值")]
        public Vector2 thresholdResolution = new Vector2(750, 1334);

        // 匹配方式
        public AdapterMatchMode matchMode { get; private set; } = AdapterMatchMode.MATCH_WIDTH;
        // 整个屏幕的区域
        public Rect screenAreaRect { get; private set; }
        // 整个安全区域
        public Rect screenSafeAreaRect { get; private set; }
        // UI总区域
        public Rect uiTotalAreaRect { get; private set; }
        // UI安全区域
        public Rect uiSafeAreaRect { get; private set; }
        // UI阈值区域
        public Rect uiThreadAreaRect { get; private set; }
        // UI设计分辨率区域
        public Rect uiAreaRect { get; private set; }

        /// <summary>
        /// Falls back to GameModule.UI.Root in Init when nothing is assigned.
        /// </summary>
        [Header("UI根节点")]
        public Transform UIRoot;

        // 刘海偏移量
        Vector2 m_NotchOffset;

        // 刘海屏区域
        public Rect notchTopRect { get; private set; }
        public Rect notchBottomAreaRect { get; private set; }

        protected override void DoAwake()
        {
            Init();
        }

        /// <summary>
        /// Order matters: match mode needs screenSafeAreaRect, and DoInitUIArea needs both the
        /// screen rects and matchMode.
        /// </summary>
        void Init()
        {
            if (UIRoot == null)
                UIRoot = GameModule.UI.Root.transform;

            DoInitScreenArea();
            DoInitMatchMode();
            DoInitUIArea();
        }

        void DoInitScreenArea()
        {
            screenAreaRect = CalculateScreenRect();
            if (m_IsSimulateNotchScreen)
                screenSafeAreaRect = UIModule.GetSimulateNotchScreenRect();
            else
                screenSafeAreaRect = UIModule.GetSafeAreaRect();
        }

        /// <summary>
        /// Converts pixel rects into canvas units. For a 1125x2436 screen matched by width with
        /// design width 750, the total area is 750x1624 (750 / (1125/2436)).
        /// </summary>
        void DoInitUIArea()
        {
            // 计算UI总区域
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
                float width = designResolution.x;
                float height = designResolution.x / (screenAreaRect.width / screenAreaRect.height);
                uiTotalAreaRect = new Rect(screenAreaRect.x, screenAreaRect.y, width, height);
            }
            else if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                float height = designResolution.y;
                float width = designResolution.y * (screenAreaRect.width / screenAreaRect.height);
                uiTotalAreaRect = new Rect(screenAreaRect.x, screenAreaRect.y, width, height);
            }

            // 计算安全区域
            float safeWidth = (uiTotalAreaRect.width) / (screenAreaRect.width / screenSafeAreaRect.width);
            float safeHeight = (uiTotalAreaRect.height) / (screenAreaRect.height / screenSafeAreaRect.height);
            float posX = (screenSafeAreaRect.x) / (screenSafeAreaRect.width / safeWidth);
            float posY = screenSafeAreaRect.y / (screenSafeAreaRect.height / safeHeight);
            // Kept as the safe area's origin in UI units for GetNotchOffset.
            m_NotchOffset = new Vector2(posX, posY);
            uiSafeAreaRect = new Rect(posX, posY, safeWidth, safeHeight);

            // 获取UI设计区域
            uiAreaRect = UIAdapterUtils.GetUIAreaRect(uiSafeAreaRect, designResolution, matchMode);
            // Both rects keep the safe rect's matched dimension and are centered inside it at
            // their own aspect ratio.
            uiThreadAreaRect = UIAdapterUtils.GetUIAreaRect(uiSafeAreaRect, thresholdResolution, matchMode);

            // 计算刘海屏区域
            notchTopRect = UIAdapterUtils.CalculateNotchTopRect(uiTotalAreaRect, uiSafeAreaRect);
            notchBottomAreaRect = UIAdapterUtils.CalculateNotchBottomRect(uiTotalAreaRect, uiSafeAreaRect);
        }

        public Vector2 GetNotchOffset()
        {
            return m_NotchOffset;
        }

        /// <summary>
        /// Returns zero in MATCH_WIDTH, where the rate is 1. Otherwise, with safe-rect height 1000
        /// and rate 0.8, offsetY = (1000 - 1250) * 0.5 / 0.8 = -156.25, returned as (0, 156.25).
        /// </summary>
        public Vector2 GetThreadOffset()
        {
            float rate = GetThreadRate();
            float height = GetUISafeRect().height;
            float offsetY = (height - height / rate) * 0.5f / rate;
            return new Vector2(0, -offsetY);
        }

        // 计算匹配方式
        void DoInitMatchMode()
        {
            float designResolutionAspectRatio = designResolution.x / designResolution.y;
            float screenSafeAreaAspectRatio = screenSafeAreaRect.width / screenSafeAreaRect.height;
            float thresholdAspectRatio = thresholdResolution.x / thresholdResolution.y;
            if (designResolutionAspectRatio >= screenSafeAreaAspectRatio)
            {
                matchMode = AdapterMatchMode.MATCH_WIDTH;
                return;
            }
            if (thresholdAspectRatio >= screenSafeAreaAspectRatio)
            {
                matchMode = AdapterMatchMode.MATCH_WIDTH;
                return;
            }
            matchMode = AdapterMatchMode.MATCH_HEIGHT;
        }

        // 获取屏幕区域
        Rect CalculateScreenRect()
        {
            // Full screen in pixels with origin at 0,0; this is the reference for every
            // pixel-to-unit ratio in DoInitUIArea.
            int width = Screen.width;
            int height = Screen.height;
            return new Rect(0, 0, width, height);
        }

        /// <summary>
        /// Called from CanvasAdapter.Start, after DoAwake has filled uiSafeAreaRect.
        /// </summary>
        public void DoCanvasAdapter(CanvasScaler canvasScaler)
        {// 主动帮开启了CanvasScaler匹配方式
            ApplyMatchMode(canvasScaler, uiSafeAreaRect);
            ApplyScreenSafeRect(canvasScaler, uiSafeAreaRect);
        }

        void DoResetRect(CanvasScaler canvasScaler, Rect safeRect)
        {
            RectTransform canvasScaleRT = canvasScaler.GetComponent<RectTransform>();
            Rect screenRect = new Rect(canvasScaleRT.rect);
            float designRate = designResolution.x / designResolution.y;
            float safeRectRate = safeRect.width / safeRect.height;
        }

        /// <summary>
        /// In CanvasScaler, matchWidthOrHeight 0 scales by width and 1 by height.
        /// </summary>
        void ApplyMatchMode(CanvasScaler canvasScaler, Rect safeRect)
        {
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
                canvasScaler.matchWidthOrHeight = 0f;
            }
            else if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                canvasScaler.matchWidthOrHeight = 1f;
            }
        }

        // 适配CanvasScaler
        void ApplyScreenSafeRect(CanvasScaler canvasScaler, Rect safeRect)
        {
            if (UIRoot == null)
            {
                Debug.LogError("Not found UIRoot !");
                return;
            }

            if (canvasScaler == null)
            {
                Debug.LogError("Not found CanvasScaler !");
                return;
            }

            // The safe rect is already in UI units, those of the canvas; the results below are
            // truncated to whole units.
            float rect_x = (int)safeRect.position.x;
            float rect_y = (int)safeRect.position.y;
            float rect_width = (int)safeRect.size.x;
            float rect_height = (int)safeRect.size.y;
            // Right and top insets are what remains of the UI total area past the rect; offsetMax
            // takes them negated.
            float padding_right = uiTotalAreaRect.width - rect_width - rect_x;
            float padding_top = uiTotalAreaRect.height - rect_height - rect_y;
            // If UIRoot is a plain Transform, the cast yields null and no insets are applied.
            RectTransform rect = UIRoot.transform as RectTransform;
            if (rect != null)
            {
                // For safe rect (0, 68, 750, 1468) in a 750x1624 total area, padding_top is 1624 -
                // 1468 - 68 = 88, giving offsetMin (0, 68) and offsetMax (0, -88).
                rect.offsetMin = new Vector2(rect_x, rect_y);
                rect.offsetMax = new Vector2(-padding_right, -padding_top);
            }
        }

        public float GetSafeAreaCameraSize(Camera mCamera, float halfOfHeight)
        {
            float scale = mCamera.aspect;
            float camSize = halfOfHeight;
            return camSize;
        }

        // 获取UI设计区域的相机Size
        public float GetUIAreaCameraSize(Camera mCamera, float halfOfHeight)
        {
            float heightValue = halfOfHeight * 2;
            float widthValue = heightValue * mCamera.aspect;
            float camSize = halfOfHeight;

            // 刘海屏或异形屏
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
            }
            else if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                float rate = uiAreaRect.width / uiSafeAreaRect.width;
                camSize = widthValue / rate / mCamera.aspect * 0.5f;
            }

            return camSize;
        }

        // 获取UI阈值区域的相机Size
        public float GetUIThreadAreaCameraSize(Camera mCamera, float halfOfHeight)
        {
            float heightValue = halfOfHeight * 2;
            float widthValue = heightValue * mCamera.aspect;
            float camSize = halfOfHeight;
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
            }
            else if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                float rate = uiSafeAreaRect.width / uiThreadAreaRect.width;
                camSize = widthValue * rate / mCamera.aspect * 0.5f;
            }
            return camSize;
        }

        // 获取UIRoot要适配的区域
        public Rect GetUISafeRect()
        {
            //目标是高的情况下（竖屏）需要缩放
            if (Screen.height > Screen.width)
            {
                if (matchMode == AdapterMatchMode.MATCH_WIDTH)
                    return uiSafeAreaRect;
                if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
                    return uiThreadAreaRect;
            }
            //目标是宽的情况下（横屏）以安全区域为适配区域
            else
            {
                if (matchMode == AdapterMatchMode.MATCH_WIDTH)
                    return uiThreadAreaRect;
                if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
                    return uiSafeAreaRect;
            }

            return uiSafeAreaRect;
        }

        // 获取UIRoot缩放的比例
        public float GetThreadRate()
        {
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
                return 1;
            if (matchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                return GetUISafeRect().width / designResolution.x;
            }
            return 1;
        }

        /// <summary>
        /// Under MATCH_WIDTH, this is the chosen rect's height over the design height, e.g.
        /// 1468/1334 ≈ 1.10. Otherwise it is the threshold-to-design height ratio, 1 with the
        /// defaults.
        /// </summary>
        public float GetUIAdapterScaleRate()
        {
            if (matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
                return GetUISafeRect().height / designResolution.y;
            }
            return thresholdResolution.y / designResolution.y;
        }
    }
}
