/*
 * Holds one touch gesture's pointer event, start and end timestamps and start and end screen
 * positions. Its methods work out duration and displacement from these.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BrickGame.Battle
{
    public class UserTouchData
    {
        
        public  PointerEventData eventData;
        /// <summary>
        /// 手指按下的时间（瞬发和长按的判断）
        /// </summary>
        public long startDragTimestamp;
        /// <summary>
        /// 手指抬起的时间（瞬发和长按的判断）
        /// </summary>
        public long endDragTimestamp;
        /// <summary>
        /// 触摸屏幕的位置（瞬发或长按下操作） 
        /// </summary>
        public Vector3 startDragTouchPos;
        /// <summary>
        /// 手指目前的位置（瞬发或长按下操作） 
        /// </summary>
        public Vector3 endDragTouchPos;
        /// <summary>
        /// 当前手指的位置，这样相对于 eventData.position 更加及时一些
        /// </summary>
        public static Vector3 CurrentTouchPos => Input.mousePosition;

        /// <summary>
        /// eventData must be set before this is read.
        /// </summary>
        public Vector2 position => eventData.position;
        public long GetTimeDis()
        {
            // The result is in whatever unit the caller used for both timestamps.
            return endDragTimestamp - startDragTimestamp;
        }

        public Vector3 GetEndDragDis()
        {
            return endDragTouchPos - startDragTouchPos;
        }
        /// <summary>
        /// 当前帧的拖拽长度
        /// </summary>
        /// <returns></returns>
        public float GetCurDragDis()
        {
            // Vertical distance only, from the drag start to the live mouse position: start y 100
            // and current y 40 gives 60.
            return Mathf.Abs(CurrentTouchPos.y - startDragTouchPos.y);
        }
    }
}
