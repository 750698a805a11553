/*
 * Every LateUpdate, centers the element and sizes it to the module's threshold area, reverting any
 * pivot, anchor or position change made elsewhere.
 */
using UnityEngine;
using UniFramework.Utils;

namespace UniFramework
{
    public class UIThreadArea : MonoBehaviour
    {
        RectTransform m_RectTransform;

        void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
        }

        void LateUpdate()
        {
            UpdateSize();
        }
        void UpdateSize()
        {
            // The threshold rect is centered in the safe rect at the threshold aspect ratio, so a
            // zero anchored position keeps it centered.
            Rect rect = SingleMonoInstance<UIAdapterModule>.Instance.uiThreadAreaRect;
            m_RectTransform.pivot = new Vector2(0.5f, 0.5f);
            m_RectTransform.anchorMax = m_RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_RectTransform.anchoredPosition = new Vector2(0, 0);
            m_RectTransform.sizeDelta = new Vector2(rect.width, rect.height);
        }
    }
}
