/*
 * Turns Unity pointer callbacks on the touch UI into four UnityEvents that all carry one shared
 * UserTouchData. Pointer down starts a press and records its start time and position. Drag and up
 * are passed on only while that press is open, and up records the end time and position. Clicks
 * are rate-limited by a timestamp gap, and the static GLOBAL_CLICK_ENABLE switch silences every
 * instance at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    /// <summary>
    /// 触控UI的点击、长按监听接收的代码 会配置在触控UI预制体上
    /// </summary>
    public class InputUI : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        // 必须放在static下  否则不生效
        public static bool GLOBAL_CLICK_ENABLE = true;

        // 长按移动时间触控
        public readonly UnityEvent<UserTouchData> onClick = new UnityEvent<UserTouchData>();
        public readonly UnityEvent<UserTouchData> onClickDown = new UnityEvent<UserTouchData>();
        public readonly UnityEvent<UserTouchData> onDrag = new UnityEvent<UserTouchData>();
        public readonly UnityEvent<UserTouchData> onClickUp = new UnityEvent<UserTouchData>();
        
        /// <summary>
        /// One object is reused for every event: each handler overwrites eventData before invoking,
        /// so a listener that keeps the reference sees later values.
        /// </summary>
        public readonly UserTouchData data = new UserTouchData();

        public float clickEventIntervalMillisecond = 500f;
        /// <summary>
        /// Starts at 0, so the first click passes whenever the current timestamp is already at
        /// least the interval.
        /// </summary>
        private long lastClickMs = 0;
        /// <summary>
        /// Opened by pointer down and closed by pointer up; a drag or up that arrives without an
        /// accepted down, such as a press begun while clicks were disabled, raises nothing.
        /// </summary>
        private bool isClicking;
        private bool canClickAsButton = true;

        public void ClearEvent()
        {
            onClick.RemoveAllListeners();
            onClickUp.RemoveAllListeners();
            onClickDown.RemoveAllListeners();
        }

        public void RemoveClickEvent(UnityAction<UserTouchData> callBack)
        {
            if (callBack == null)
            {
                return;
            }

            onClick.RemoveListener(callBack);
        }

        /// <summary>
        /// 设置对象的层级(在2D图层中)
        /// </summary>
        /// <param name="order">层级(Z轴就是层级,Z小的在前面,Z大的在后面)</param>
        public void SetLayerOrder(int order)
        {
            // Only z changes; e.g. order 3 on an object at (1, 2, 0) moves it to (1, 2, 3).
            var trans = this.transform;
            var p = trans.position;
            trans.position = new Vector3(p.x, p.y, order);
        }

        /// <summary>
        /// 只能整体发射一次点击的事件 忽略掉后续的点击
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            //派发模拟点击的事件
            if (!canClickAsButton)
            {
                canClickAsButton = true;
                return;
            }

            if (!GLOBAL_CLICK_ENABLE)
            {
                return;
            }

            // Clicks that arrive within half a second of the last accepted click are dropped, so
            // a quick repeated tap raises onClick once.
            long curMillisecond = UtcTime.CurrentTimestamp;

            // E.g. with the default 500, a last click at 1000 drops a click at 1300 (gap 300) and
            // accepts one at 1600, which then becomes the new reference.
            if (curMillisecond - lastClickMs < clickEventIntervalMillisecond)
            {
                return;
            }

            lastClickMs = curMillisecond;

            data.eventData = eventData;
            
            onClick?.Invoke(data);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!GLOBAL_CLICK_ENABLE)
            {
                return;
            }

            isClicking = true;
            // Position is read from Input.mousePosition rather than from eventData.
            RefreshStartDragData();
            data.eventData = eventData;
            onClickDown.Invoke(data);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!GLOBAL_CLICK_ENABLE)
            {
                return;
            }

            if (!isClicking)
            {
                return;
            }

            data.eventData = eventData;
            onDrag.Invoke(data);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!GLOBAL_CLICK_ENABLE)
            {
                return;
            }

            if (!isClicking)
            {
                return;
            }

            // Closed before invoking, so a further up for the same press is ignored.
            isClicking = false;
            RefreshEndDragData();
            data.eventData = eventData;
            onClickUp.Invoke(data);

            canClickAsButton = true;
        }

        private void RefreshStartDragData() {
            data.startDragTimestamp = UtcTime.CurrentTimestamp;
            data.startDragTouchPos = Input.mousePosition;
        }
        
        private void RefreshEndDragData() {
            data.endDragTimestamp = UtcTime.CurrentTimestamp;
            data.endDragTouchPos = Input.mousePosition;
        }
    }
}
