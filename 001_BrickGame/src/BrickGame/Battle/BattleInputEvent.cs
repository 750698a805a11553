using System.Linq.Expressions;
using UniFramework;

namespace BrickGame.Battle
{
    // 输入事件
    public class BattleInputEvent
    {
        /// <summary>
        /// 地图拖拽
        /// </summary>
        public static readonly int MAP_UI_DRAG = RuntimeId.ToRuntimeId("MAP_UI_DRAG");

        /// <summary>
        /// 拖拽开始
        /// </summary>
        public static readonly int ON_DRAG_START = RuntimeId.ToRuntimeId("ON_DRAG_START");

        /// <summary>
        /// 拖拽中
        /// </summary>
        public static readonly int ON_DRAG = RuntimeId.ToRuntimeId("ON_DRAG");

        /// <summary>
        /// 拖拽结束
        /// </summary>
        public static readonly int ON_DRAG_END = RuntimeId.ToRuntimeId("ON_DRAG_END");
    }
}
