/*
 * Resizes a SpriteMask to match its RectTransform by building a new sprite whenever the rect size
 * changes. Update compares the current size with the last one applied. RefreshMaskSize frees the
 * previous texture and sprite, then creates a new blank one at a fixed 100 pixels per unit.
 */
using UnityEngine;

namespace BrickGame.Utils
{
    [RequireComponent(typeof(SpriteMask)), RequireComponent(typeof(RectTransform))]
    public class RectTransSpriteMask : MonoBehaviour
    {
        private RectTransform m_RectTransform;
        private SpriteMask m_Mask;

        /// <summary>
        /// Starts at zero, so the first Update with a non-zero rect builds the mask.
        /// </summary>
        private Vector2 m_CurrSize = Vector2.zero;

        private const int kPpu = 100;

        void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_Mask = GetComponent<SpriteMask>();
        }

        void Update()
        {
            if (m_CurrSize == m_RectTransform.rect.size)
                return;

            m_CurrSize = m_RectTransform.rect.size;
            RefreshMaskSize();
        }

        private void RefreshMaskSize()
        {
            // The previous texture and sprite are freed; a rect under one pixel leaves no sprite.
            if (m_Mask.sprite != null)
            {
                Destroy(m_Mask.sprite.texture);
                Destroy(m_Mask.sprite);
                m_Mask.sprite = null;
            }
            // A 1.5 by 2 rect gives a 150x200 texture.
            int width = Mathf.RoundToInt(m_CurrSize.x * kPpu), height = Mathf.RoundToInt(m_CurrSize.y * kPpu);
            if (width < 1 || height < 1)
                return;
            // The pivot is centred and the pixels per unit equal kPpu, so the sprite spans the
            // rect in world units; for example, 150 pixels at 100 per unit span 1.5.
            var texture = new Texture2D(width, height);
            m_Mask.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), kPpu);
        }
    }
}
