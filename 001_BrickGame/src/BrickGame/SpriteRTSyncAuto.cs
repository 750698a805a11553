using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// 将精灵渲染器大小与屏幕Rect同步
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer), typeof(RectTransform))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class SpriteRTSyncAuto : MonoBehaviour
    {
        private RectTransform m_RT;
        private SpriteRenderer m_SpriteRenderer;
        /// <summary>
        /// Cached at enable time (or from the first sprite, if enabled without one) and refreshed in
        /// OnValidate; swapping the sprite at runtime leaves the old size in place.
        /// </summary>
        private Vector2 m_OriginalSpriteSize;

        private void OnEnable()
        {
            m_RT = GetComponent<RectTransform>();
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            if (m_SpriteRenderer.sprite != null)
            {
                m_OriginalSpriteSize = m_SpriteRenderer.sprite.bounds.size;
            }
            UpdateScaling();
        }

        private void Update()
        {
            UpdateScaling();
        }

        /// <summary>
        /// Scales uniformly to cover the rect. Example: a 2x1 sprite in a 4x4 rect gives scales 2
        /// and 4, so 4 is used and the sprite overflows horizontally.
        /// </summary>
        private void UpdateScaling()
        {
            if (m_RT == null || m_SpriteRenderer == null || m_SpriteRenderer.sprite == null)
                return;

            // Enabled without a sprite: the size is taken from the first sprite assigned.
            if (m_OriginalSpriteSize == Vector2.zero)
                m_OriginalSpriteSize = m_SpriteRenderer.sprite.bounds.size;

            Vector2 targetSize = m_RT.rect.size;
        
            // 计算需要的缩放比例
            float scaleX = targetSize.x / m_OriginalSpriteSize.x;
            // A zero-sized sprite makes these divisions infinite.
            float scaleY = targetSize.y / m_OriginalSpriteSize.y;

            float commonScale = Mathf.Max(scaleX, scaleY);

            // 应用变换
            transform.localScale = new Vector3(commonScale, commonScale, 1);
        }
        private void OnValidate()
        {
            // 当在编辑器中修改SpriteRenderer时，更新原始尺寸
            if (m_SpriteRenderer != null && m_SpriteRenderer.sprite != null)
            {
                m_OriginalSpriteSize = m_SpriteRenderer.sprite.bounds.size;
                UpdateScaling();
            }
        }
    }
}
