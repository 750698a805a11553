/*
 * Pure geometry helpers used by UIAdapterModule and UIAdapterEdge. They fit a design aspect inside
 * a safe rect, change a RectTransform's pivot without moving it, and split the total UI area into
 * the notch strips beside the safe rect. Portrait versus landscape is decided by comparing
 * Screen.height with Screen.width at call time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UniFramework
{
    public static class UIAdapterUtils
    {
        // 获取UI的适配区域
        public static Rect GetUIAreaRect(Rect safeAreaRect, Vector2 designResolution, AdapterMatchMode adapterMatchMode)
        {
            Rect rect = safeAreaRect;
            var designAspectRatio = designResolution.x / designResolution.y;
            if (adapterMatchMode == AdapterMatchMode.MATCH_WIDTH)
            {
                rect.width = safeAreaRect.width;
                rect.height = rect.width / designAspectRatio;
                rect.x = (safeAreaRect.width - rect.width) / 2 + safeAreaRect.x;
                rect.y = (safeAreaRect.height - rect.height) / 2 + safeAreaRect.y;
            }
            else if (adapterMatchMode == AdapterMatchMode.MATCH_HEIGHT)
            {
                rect.height = safeAreaRect.height;
                rect.width = rect.height * designAspectRatio;
                rect.x = (safeAreaRect.width - rect.width) / 2 + safeAreaRect.x;
                rect.y = (safeAreaRect.height - rect.height) / 2 + safeAreaRect.y;
            }

            return rect;
        }

        /// <summary>
        /// The position shift is the pivot change times the scaled size, rotated into parent space.
        /// For a 100-high rect going from pivot y 0.5 to 0, localPosition.y drops by 50, so the
        /// bottom edge stays put.
        /// </summary>
        public static void ChangePivot(this RectTransform rt, Vector2 pivot)
        {
            if (rt == null)
                return;
            var size = rt.rect.size;
            var deltaPivot = rt.pivot - pivot;
            var deltaPosition = rt.rotation * new Vector3(deltaPivot.x * size.x * rt.localScale.x, deltaPivot.y * size.y * rt.localScale.y);
            rt.pivot = pivot;
            rt.localPosition -= deltaPosition;
        }

        // 计算刘海屏区域
        public static Rect CalculateNotchTopRect(Rect uiTotalArea, Rect uiSafeArea)
        {
            if (Screen.height > Screen.width)
            {
                // In portrait, the top strip runs from the safe rect's top edge to the top of the
                // total area across its full width.
                return new Rect(0f, uiSafeArea.y + uiSafeArea.height, uiTotalArea.width, uiTotalArea.height - (uiSafeArea.y + uiSafeArea.height));
            }
            else
            {
                // In landscape, the "top" notch is the left strip up to the safe rect's x.
                return new Rect(0f, 0f, uiSafeArea.x, uiTotalArea.height);
            }
        }

        public static Rect CalculateNotchBottomRect(Rect uiTotalArea, Rect uiSafeArea)
        {
            if (Screen.height > Screen.width)
            {
                return new Rect(0f, 0f, uiTotalArea.width, uiSafeArea.y);
            }
            else
            {
                // In landscape, the bottom strip starts at the safe rect's right edge and runs to
                // the right edge of the total area.
                float startPos = uiSafeArea.x + uiSafeArea.width;
                return new Rect(startPos, 0f, uiTotalArea.width - startPos, uiTotalArea.height);
            }
        }
    }
}
