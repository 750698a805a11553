using UnityEngine;

namespace BrickGame.Utils
{
    /// <summary>
    /// Gives the sprite mask the same world size as the RectTransform through a blank generated
    /// texture at 100 pixels per unit.
    /// </summary>
    [RequireComponent(typeof(SpriteMask)), RequireComponent(typeof(RectTransform))]
    public class RectTransSpriteMask : MonoBehaviour
    {
        private RectTransform m_RectTransform;
        private SpriteMask m_Mask;

        private Vector2 m_CurrSize = Vector2.zero;

        private const int kPpu = 100;

        void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_Mask = GetComponent<SpriteMask>();
        }

        void Update()
        {
            // Rebuilds only when the size changes, because every rebuild allocates a new texture.
            if (m_CurrSize == m_RectTransform.rect.size)
                return;

            m_CurrSize = m_RectTransform.rect.size;
            RefreshMaskSize();
        }

        private void RefreshMaskSize()
        {
            // A 1.5 by 2 rect gives a 150x200 texture; a zero-sized rect makes the texture
            // constructor fail.
            var texture = new Texture2D(Mathf.RoundToInt(m_CurrSize.x * kPpu), Mathf.RoundToInt(m_CurrSize.y * kPpu));
            m_Mask.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), kPpu);
        }
    }
}
