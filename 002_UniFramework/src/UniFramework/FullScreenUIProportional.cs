/*
 * Scales the element uniformly by the larger of its width and height growth relative to the size
 * recorded in Awake. The scale is recomputed each time the component is enabled.
 */
using UnityEngine;
using UniFramework.Utils;


namespace UniFramework
{
    public class FullScreenUIProportional : MonoBehaviour
    {
        Vector2 m_OriginalSize;
        RectTransform m_RT;
        Vector2 m_UITotalSize;

        void Awake()
        {
            m_UITotalSize = SingleMonoInstance<UIAdapterModule>.Instance.uiTotalAreaRect.size;
            m_RT = GetComponent<RectTransform>();
            m_OriginalSize = m_RT.rect.size;
        }
        void OnEnable()
        {
            UpdateScaling();
        }

        void UpdateScaling()
        {
            if (m_RT == null)
                return;

            Vector2 currentSize = m_RT.rect.size;
            float scaleX = currentSize.x / m_OriginalSize.x;
            float scaleY = currentSize.y / m_OriginalSize.y;

            // Taking the larger ratio lets the element cover both axes; original 100x200 and
            // current 150x250 give ratios 1.5 and 1.25, so the scale is 1.5.
            float uniformScale = Mathf.Max(scaleX, scaleY);

            transform.localScale = new Vector3(uniformScale, uniformScale, 1);
        }
    }



}
