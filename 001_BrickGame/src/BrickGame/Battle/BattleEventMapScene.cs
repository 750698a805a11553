/*
 * Integer event ids for the map scene: close warnings, refresh, speed-up skip, ball count, the two
 * ball-out stages, clearing frame data, combo changes, the end of round-start buffs and the end of
 * map animations. Each is made from its own name by RuntimeId.ToRuntimeId.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEventMapScene
    {
        public static readonly int MAP_CHECKCLOSE_WARNING = RuntimeId.ToRuntimeId("MAP_CHECKCLOSE_WARNING");
        public static readonly int MAP_REFRESH = RuntimeId.ToRuntimeId("MAP_REFRESH");

        // 快速跳过
        public static readonly int ON_SPEED_UP_SKIP = RuntimeId.ToRuntimeId("ON_SPEED_UP_SKIP");

        /// <summary>
        /// Separate from the ball-out ids below, so a refresh of the ball count carries no
        /// out-of-bounds meaning.
        /// </summary>
        public static readonly int MAP_BALL_COUNT_REFRESH = RuntimeId.ToRuntimeId("MAP_BALL_COUNT_REFRESH");
        // 小球全部出界
        public static readonly int MAP_BALL_OUT = RuntimeId.ToRuntimeId("MAP_BALL_OUT");
        // 小球全部出界 且 检测完毕
        public static readonly int MAP_BALL_OUT_FINISH = RuntimeId.ToRuntimeId("MAP_BALL_OUT_FINISH");
        
        // 清除帧数据
        public static readonly int MAP_CLEAR_FRAME_DATA = RuntimeId.ToRuntimeId("MAP_CLEAR_FRAME_DATA");
        
        //连击
        public static readonly int ON_ROUND_COMBO_CHANGE = RuntimeId.ToRuntimeId("ON_ROUND_COMBO_CHANGE");

        // 回合开始后hud buff播放完毕
        public static readonly int MAP_ROUND_START_BUFF_COMPLETE = RuntimeId.ToRuntimeId("MAP_ROUND_START_BUFF_COMPLETE");

        // 动效结束 不管是普通的还是after的动效结束
        public static readonly int RUN_ON_MAP_ANIM_FINISHED = RuntimeId.ToRuntimeId("RUN_ON_MAP_ANIM_FINISHED");
    }

}
