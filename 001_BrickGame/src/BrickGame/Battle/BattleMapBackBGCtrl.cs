/*
 * Scales a UI background to cover its parent rect, judged by the core border's proportions. It
 * then writes into the shared BattleUIData the scale and offset that tie this background to the
 * map view rect and the camera's world width. Awake captures the design size and Init must come
 * after it, because Refresh scales from that size.
 */
using System;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BrickGame.Battle
{
    [Obsolete]
    public class BattleMapBackBGCtrl : MonoBehaviour
    {
        private RectTransform m_RectTransform;
        /// <summary>
        /// Design-time sizeDelta taken in Awake; Refresh always scales from it, so repeated
        /// refreshes do not compound.
        /// </summary>
        private Vector2 m_SourceSize;

        public RectTransform CoreBorder;

        private BattleUIData m_UIData;
        private MapMainScene m_Scene;

        private void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            m_SourceSize = m_RectTransform.sizeDelta;
            RendererUtil.SetAllLayer(this.transform, LayerMask.NameToLayer("Wall"));
            RendererUtil.SetRendererSortAutoIncrement(this.gameObject, "BG", 0);
        }

        private void Start()
        {

        }

        private RectTransform m_MapViewRT;
        // 初始化
        public void Init(MapMainScene scene, BattleUIData uiData, RectTransform mapViewRT)
        {
            m_Scene = scene;
            m_UIData = uiData;
            m_MapViewRT = mapViewRT;
            Refresh();
        }

        private void Refresh()
        {
            var coreBorderSize = CoreBorder.rect.size;
            var rootViewSize = transform.parent.GetComponent<RectTransform>().rect.size;
            var widthRatio = rootViewSize.x / coreBorderSize.x;
            var heightRatio = rootViewSize.y / coreBorderSize.y;
            // The larger ratio makes the core border fill the parent on both axes; e.g. parent
            // 1080x1920 and border 540x1200 give ratios 2 and 1.6, so the background grows by 2.
            var ratio = Mathf.Max(widthRatio, heightRatio);
            m_RectTransform.sizeDelta = new Vector2(m_SourceSize.x * ratio, m_SourceSize.y * ratio);

            {
                // 位置初始
                m_UIData.UIMapViewBackBGScale = m_RectTransform.rect.width / m_MapViewRT.rect.width;
                {
                    // Map view pixels per world unit; MapBallBackBGController divides the stored
                    // offsets by it to turn them into world units.
                    m_UIData.UIWorldPosScale = m_MapViewRT.rect.width / m_Scene.GetMapCamera().CamWorldWidth;
                    var pos = m_MapViewRT.parent.InverseTransformPoint(m_RectTransform.position);
                    m_UIData.UIMapViewBackBGPosY = m_MapViewRT.rect.center.y - pos.y;
                    m_UIData.UIMapViewBackBGPosX = m_MapViewRT.rect.center.x - pos.x;
                }
            }
        }
    }
}
