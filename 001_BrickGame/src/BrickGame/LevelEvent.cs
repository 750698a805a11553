/*
 * Declares integer event ids for level selection, battle entry, gun repair, gun selection, gun
 * exit and a test event. RequireLevelEnterLogic sends s_LevelSelect with a BattleEnterData.
 */
using UniFramework;


namespace BrickGame {
    public class LevelEvent {

        public static readonly int s_TestEvent = RuntimeId.ToRuntimeId("s_TestEvent");

        //! action param -> BattleEnterData
        public static readonly int s_LevelSelect = RuntimeId.ToRuntimeId("s_LevelSelect");

        // objs: [BattleMode mode, bool isInstant, bool enableRecover, BattleFullLevelConfig battleFullLevelConfig]
        public static readonly int s_EnterBattle = RuntimeId.ToRuntimeId("s_EnterBattle");

        //进入枪械修理
        public static readonly int s_EnterGunRepair 
            = RuntimeId.ToRuntimeId("s_EnterGunRepair");
        //选择枪械
        public static readonly int s_GunSelect 
            = RuntimeId.ToRuntimeId("s_GunSelect");

        public static readonly int s_GunExit = RuntimeId.ToRuntimeId("s_GunExit");

    }
}
