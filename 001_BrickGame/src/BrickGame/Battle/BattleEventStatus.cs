/*
 * Event ids for the battle status machine, each computed once at static init by
 * RuntimeId.ToRuntimeId from its own name. The two REQUIRE ids are requests that the flow handler
 * passes to BattleStatusLogic. CHANGED and EXITED carry the MapStatus being entered or left.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public static class BattleEventStatus
    {
        /// <summary>
        /// 要求进入目标状态
        /// </summary>
        public static readonly int REQUIRE_ENTER_TARGET_STATUS = RuntimeId.ToRuntimeId("REQUIRE_ENTER_TARGET_STATUS");

        /// <summary>
        /// 要求进入下一个状态
        /// </summary>
        public static readonly int REQUIRE_ENTER_NEXT_STATUS = RuntimeId.ToRuntimeId("REQUIRE_ENTER_NEXT_STATUS");

        /// <summary>
        /// 地图状态改变
        /// </summary>
        public static readonly int MAP_STATUS_CHANGED = RuntimeId.ToRuntimeId("MAP_STATUS_CHANGED");

        /// <summary>
        /// 地图状态退出
        /// </summary>
        public static readonly int MAP_STATUS_EXITED = RuntimeId.ToRuntimeId("MAP_STATUS_EXITED");

    }
}
