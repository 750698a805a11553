/*
 * Declares integer event ids for item count changes, coin and energy updates, songs added to or
 * updated in the player's list, and in-game versus out-of-game item count changes. Each id is made
 * by RuntimeId from its own name.
 */
using UniFramework;


namespace BrickGame {
    public static class ItemEvent {

        // 道具数量变动
        public static readonly int s_OnItemCountChange = RuntimeId.ToRuntimeId("s_OnItemCountChange");

        // 用户数据增加歌曲(通常从分享得到)
        public static readonly int USERDATA_ADD_SONG_TO_MY_LIST = RuntimeId.ToRuntimeId("USERDATA_ADD_SONG_TO_MY_LIST");

        // 用户数据更新歌曲(通常是编辑之后做的更新)
        public static readonly int USERDATA_UPDATE_SONG_IN_MY_LIST = RuntimeId.ToRuntimeId("USERDATA_UPDATE_SONG_IN_MY_LIST");

        // 更新金币数量
        public static readonly int USERDATA_CHANGE_COIN = RuntimeId.ToRuntimeId("USERDATA_CHANGE_COIN");

        // 更新能量数量
        public static readonly int USERDATA_CHANGE_ENERGY = RuntimeId.ToRuntimeId("USERDATA_CHANGE_ENERGY");


        // 游戏外道具数量改变
        public static readonly int s_OnOutGameCountChange = RuntimeId.ToRuntimeId("s_OnOutGameCountChange");

        // 游戏内道具数量改变
        public static readonly int s_OnInGameCountChange = RuntimeId.ToRuntimeId("s_OnInGameCountChange");

    }
}
