/*
 * Centers the element on its parent and sizes it to the rect from GetUISafeRect once in Start.
 * Half of that rect's y offset is added to the position captured in Awake. Under width matching in
 * portrait, it instead takes the design width and a rate-based scale.
 */
using UnityEngine;
using UniFramework.Utils;

namespace UniFramework
{
    [RequireComponent(typeof(RectTransform))]
    public class UISafeArea : MonoBehaviour
    {
        RectTransform m_RectTransform;
        Vector2 m_StartPos;

        void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_StartPos = m_RectTransform.anchoredPosition;
        }

        void Start()
        {
            UpdateSize();
        }

        void UpdateSize()
        {
            Rect rect = SingleMonoInstance<UIAdapterModule>.Instance.GetUISafeRect();
            m_RectTransform.anchorMax = m_RectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            m_RectTransform.pivot = new Vector2(0.5f, 0.5f);
            // With pivot 0.5, multiplying component-wise adds half of the safe rect's y; a y of 68
            // moves the element up 34.
            m_RectTransform.anchoredPosition = m_StartPos + new Vector2(0, rect.position.y) * m_RectTransform.pivot;
            m_RectTransform.sizeDelta = new Vector2(rect.width, rect.height);

            if (SingleMonoInstance<UIAdapterModule>.Instance.matchMode == AdapterMatchMode.MATCH_WIDTH)
            {
                if (Screen.height > Screen.width)
                {
                    // GetThreadRate returns 1 under MATCH_WIDTH, so this branch yields size
                    // (design width, rect height) at scale 1.
                    float rate = SingleMonoInstance<UIAdapterModule>.Instance.GetThreadRate();
                    m_RectTransform.sizeDelta = new Vector2(UniFramework.Utils.SingleMonoInstance<UIAdapterModule>.Instance.designResolution.x, rect.height / rate);
                    m_RectTransform.localScale = new Vector3(rate, rate, rate);
                }
            }
            else
            {
                m_RectTransform.sizeDelta = new Vector2(rect.width, rect.height);
            }
        }
    }
}
