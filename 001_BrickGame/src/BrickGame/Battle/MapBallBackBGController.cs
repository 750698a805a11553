/*
 * Sizes and places the background under the ball area from two inputs: the MapRectData of the
 * framed field, and the scale and offsets in BattleUIData. Awake records the design size and sort
 * order. Init stores both inputs and refreshes; later refreshes come from the size-complete event
 * or a request to reapply the UI position. Two other events only show or hide the object.
 * Listeners are added in Start and removed in OnDestroy.
 */
using UniFramework;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BrickGame.Battle
{
    public class MapBallBackBGController : MonoBehaviour
    {
        private RectTransform m_RectTransform;
        private Vector2 m_SourceSize;

        private MapRectData m_RectData;
        private BattleUIData m_UIData;

        private void Awake()
        {
            m_RectTransform = GetComponent<RectTransform>();
            // Design size; every refresh scales from it rather than from the current size.
            m_SourceSize = m_RectTransform.sizeDelta;
            RendererUtil.SetAllLayer(this.transform, LayerMask.NameToLayer("Wall"));
            RendererUtil.SetRendererSort(this.gameObject, "BG", (int)MapConst.MapBGSortIndex.UnderBG, false);
        }

        private void Start()
        {
            // Subscribing in Start means events sent before this object's Start are not received.
            AddEvent();
        }

        // 初始化
        public void Init(MapRectData rectData, BattleUIData uiData)
        {
            m_UIData = uiData;
            m_RectData = rectData;
            RefreshBG();
        }

        private void RefreshBG()
        {
            // Scales the width to match UnderBgWidth, times the UI back background scale; e.g.
            // design width 20, UnderBgWidth 12 and UI scale 1.5 give 0.6 * 1.5 = 0.9.
            var scale = m_UIData.UIMapViewBackBGScale * (m_RectData.UnderBgWidth / m_SourceSize.x);

            m_RectTransform.sizeDelta = new Vector2(m_SourceSize.x, m_SourceSize.y) * scale;

            {
                // 位置初始
                var posX = m_RectData.centerX - m_UIData.UIMapViewBackBGPosX / m_UIData.UIWorldPosScale;
                // The stored UI offsets are in map view pixels. Dividing by UIWorldPosScale,
                // pixels per world unit, turns them into world units before they are taken off the
                // field centre.
                var posY = m_RectData.centerY - m_UIData.UIMapViewBackBGPosY / m_UIData.UIWorldPosScale;
                this.transform.position = new Vector3(posX, posY, 0);
            }
        }

        #region evt
        private void OnMapBgSizeComplete(MapRectData rectData)
        {
            m_RectData = rectData;
            RefreshBG();
        }



        #endregion

        #region Event


        private void OnMapBackgroundDeactive()
        {
            this.gameObject.SetActive(false);
        }

        private void OnMapBackgroundActive()
        {
            this.gameObject.SetActive(true);
        }

        #endregion

        #region AddEvent

        private void AddEvent()
        {
            GameEvent.AddEventListener<MapRectData>(NoticeConst.MAP_BG_SIZE_COMPLETE, OnMapBgSizeComplete);
            GameEvent.AddEventListener(NoticeConst.MAP_BACK_BG_ACTIVE, OnMapBackgroundActive);
            GameEvent.AddEventListener(NoticeConst.MAP_BACK_BG_DEACTIVE, OnMapBackgroundDeactive);
            // RefreshBG reuses the last stored rect with the current UI data, so Init must have
            // run before this event arrives.
            GameEvent.AddEventListener(NoticeConst.MAP_BACK_BG_SET_UI_POS, RefreshBG);
        }

        private void RemoveEvent()
        {
            GameEvent.RemoveEventListener<MapRectData>(NoticeConst.MAP_BG_SIZE_COMPLETE, OnMapBgSizeComplete);
            GameEvent.RemoveEventListener(NoticeConst.MAP_BACK_BG_ACTIVE, OnMapBackgroundActive);
            GameEvent.RemoveEventListener(NoticeConst.MAP_BACK_BG_DEACTIVE, OnMapBackgroundDeactive);
            GameEvent.RemoveEventListener(NoticeConst.MAP_BACK_BG_SET_UI_POS, RefreshBG);
        }
        #endregion

        private void OnDestroy()
        {
            RemoveEvent();
        }

    }
}
