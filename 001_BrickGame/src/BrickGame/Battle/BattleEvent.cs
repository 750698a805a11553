/*
 * Declares integer event ids for the battle. Each id is computed once, when the class is first
 * used, by RuntimeId.ToRuntimeId from its own name, so senders and listeners compare ints.
 * BattleEvent holds ids for flow, aim, shots, speed, recovery and GM actions; BattleEventAim holds
 * the aim change and aim shot ids.
 */
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEvent
    {
        public static readonly int LUA_SOUND_EFFECT_PLAY = RuntimeId.ToRuntimeId("LUA_SOUND_EFFECT_PLAY");
        public static readonly int LUA_PHONE_VIBRATE_PLAY = RuntimeId.ToRuntimeId("LUA_PHONE_VIBRATE_PLAY");
        /// <summary>
        /// BattleNormal sends this once the map scene and the battle view are ready.
        /// </summary>
        public static readonly int ON_BATTLE_INIT_SUCCESS = RuntimeId.ToRuntimeId("ON_BATTLE_INIT_SUCCESS");
        public static readonly int CHANGE_LEVEL_STAGE_IN_BATTLE = RuntimeId.ToRuntimeId("CHANGE_LEVEL_STAGE_IN_BATTLE");
        public static readonly int SET_AIM_DEFAULT = RuntimeId.ToRuntimeId("SET_AIM_DEFAULT");
        public static readonly int ON_AIM_CANCEL = RuntimeId.ToRuntimeId("ON_AIM_CANCEL");
        public static readonly int ON_AIM_RESULT = RuntimeId.ToRuntimeId("ON_AIM_RESULT");
        public static readonly int ON_SHOT_FRAME_INFO = RuntimeId.ToRuntimeId("ON_SHOT_FRAME_INFO");
        
        /// <summary>
        /// Has no payload type fixed here; the type is whatever sender and listener agree on when
        /// they call GameEvent.
        /// </summary>
        public static readonly int CHANGE_BATTLE_SPEED = RuntimeId.ToRuntimeId("CHANGE_BATTLE_SPEED");
        
        public static readonly int ON_BATTLE_RECOVER = RuntimeId.ToRuntimeId("ON_BATTLE_RECOVER");
        public static readonly int MAP_FAIL_RECOVER = RuntimeId.ToRuntimeId("MAP_FAIL_RECOVER");
        

        //GM
        public static readonly int s_GM_CLEAR_ALL = RuntimeId.ToRuntimeId("s_GM_CLEAR_ALL");
        public static readonly int s_GM_BATTLE_WIN = RuntimeId.ToRuntimeId("s_GM_BATTLE_WIN");
    }
    
    public class BattleEventAim
    {
        public static readonly int ON_AIM_CHANGE = RuntimeId.ToRuntimeId("ON_AIM_CHANGE");
        public static readonly int ON_AIM_SHOT = RuntimeId.ToRuntimeId("ON_AIM_SHOT");
        
    }
    
}
