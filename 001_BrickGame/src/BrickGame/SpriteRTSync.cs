/*
 * Keeps a SpriteRenderer's draw size equal to its RectTransform's rect, in edit mode as well as
 * play mode. OnEnable caches both components and syncs at once, and Update then copies the size
 * every frame.
 */
using UnityEngine;

namespace BrickGame
{
    /// <summary>
    /// 将精灵渲染器大小与屏幕Rect同步
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer), typeof(RectTransform))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class SpriteRTSync : MonoBehaviour
    {
        private RectTransform m_RT;
        private SpriteRenderer m_SpriteRenderer;

        private void OnEnable()
        {
            this.m_RT = transform as RectTransform;
            m_SpriteRenderer = GetComponent<SpriteRenderer>();
            this.Update();
        }

        private void Update()
        {
            m_SpriteRenderer.size = this.m_RT.rect.size;
        }
    }
}
