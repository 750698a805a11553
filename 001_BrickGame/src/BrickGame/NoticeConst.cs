/*
 * Declares integer notification ids for GameEvent, each made by RuntimeId from its own name. They
 * cover sounds, scene loads, map and ball events, round timers, background panels, camera shake
 * and the loading window. The loading-window ids are the ones wired up here. PublicUIEventManager
 * handles OPEN_LOADING_WINDOW and CLOSE_LOADING_WINDOW, and re-sends the close as
 * CLOSE_LOADING_WINDOW_INNER, which LoadingWindow listens for.
 */
using UniFramework;


namespace BrickGame
{
    public static class NoticeConst
    {

        /// <summary>
        /// Each id is set once by the static initializer. They are runtime values, not constants,
        /// so they cannot be used as switch case labels.
        /// </summary>
        public static readonly int SOUND_EFFECT_PLAY = RuntimeId.ToRuntimeId("SOUND_EFFECT_PLAY");

        public static readonly int LOAD_GUN_ASSEMBLY_SCENE = RuntimeId.ToRuntimeId("LOAD_GUN_ASSEMBLY_SCENE");
        public static readonly int OPEN_MAP_LEVEL_MAIN = RuntimeId.ToRuntimeId("OPEN_MAP_LEVEL_MAIN");

        // 球门球被命中，通知重置球
        public static readonly int MAP_BALL_RECOVER = RuntimeId.ToRuntimeId("MAP_BALL_RECOVER");

        // 球门赛框上在球触发
        public static readonly int MAP_FRAME_BALL_TRIGGER = RuntimeId.ToRuntimeId("MAP_FRAME_BALL_TRIGGER");

        //刷新时间
        public static readonly int REFRESH_ROUND_TIMER = RuntimeId.ToRuntimeId("REFRESH_ROUND_TIMER");

        public static readonly int MAP_SCENE_SET_SPEED = RuntimeId.ToRuntimeId("MAP_SCENE_SET_SPEED");

        // 进入战斗前介绍动画播放完毕，请求关闭战斗介绍界面
        public static readonly int CLOSE_BATTLE_INTRODUCE_WINDOW = RuntimeId.ToRuntimeId("CLOSE_BATTLE_INTRODUCE_WINDOW");
            
        /// 用于打开设计器背景面板，防止各种UI在设计的时候无法点击操作
        public static readonly int OPEN_BOTTOM_UI_MASK = RuntimeId.ToRuntimeId("OPEN_BOTTOM_UI_MASK");

        /// <param name="Vector3:震动频率"></param>
        public static readonly int MAP_CAM_VIBRATE = RuntimeId.ToRuntimeId("MAP_CAM_VIBRATE");

        public static readonly int SOUND_SCENE_BGM_PLAY = RuntimeId.ToRuntimeId("SOUND_SCENE_BGM_PLAY");

        /// <summary>
        /// PublicUIEventManager handles this by showing LoadingWindow.
        /// </summary>
        public static readonly int OPEN_LOADING_WINDOW=RuntimeId.ToRuntimeId("OPEN_LOADING_WINDOW");
        /// <summary>
        /// External close request; PublicUIEventManager re-sends it as CLOSE_LOADING_WINDOW_INNER
        /// instead of closing the window directly.
        /// </summary>
        public static readonly int CLOSE_LOADING_WINDOW = RuntimeId.ToRuntimeId("CLOSE_LOADING_WINDOW");
        /// <summary>
        /// LoadingWindow listens for this itself and delays closing until its minimum display time
        /// has passed.
        /// </summary>
        public static readonly int CLOSE_LOADING_WINDOW_INNER 
            = RuntimeId.ToRuntimeId("CLOSE_LOADING_WINDOW_INNER");

        public static readonly int PCEDITOR_MAP_SIZE_CHANGE = RuntimeId.ToRuntimeId("PCEDITOR_MAP_SIZE_CHANGE");

        ///编辑器内
        public static readonly int MAP_BOTTOMWALL_TRIGGER = RuntimeId.ToRuntimeId("MAP_BOTTOMWALL_TRIGGER");

        public static readonly int MAP_BG_SIZE_COMPLETE = RuntimeId.ToRuntimeId("MAP_BG_SIZE_COMPLETE");

        public static readonly int MAP_BACK_BG_ACTIVE = RuntimeId.ToRuntimeId("MAP_BACK_BG_ACTIVE");
        public static readonly int MAP_BACK_BG_DEACTIVE = RuntimeId.ToRuntimeId("MAP_BACK_BG_DEACTIVE");
        public static readonly int MAP_BACK_BG_SET_UI_POS = RuntimeId.ToRuntimeId("MAP_BACK_BG_SET_UI_POS");

        // （0,0），离SpeedUp Slider最近的方块消除
        public static readonly int MAP_BLOCK_CLEAR = RuntimeId.ToRuntimeId("MAP_BLOCK_CLEAR");

        public static readonly int MAP_CHECK_SPEED_UP = RuntimeId.ToRuntimeId("MAP_CHECK_SPEED_UP");

        public static readonly int MAP_CHECKOPEN_WARNING = RuntimeId.ToRuntimeId("MAP_CHECKOPEN_WARNING");

        // 游戏进入倒计时的通知
        public static readonly int MAP_ROUND_START_ENTER = RuntimeId.ToRuntimeId("MAP_ROUND_START_ENTER");
        public static readonly int MAP_ROUND_START_COMPLETE = RuntimeId.ToRuntimeId("MAP_ROUND_START_COMPLETE");

        /// param float backAnimTime
        public static readonly int MAP_PLAY_OUTGAME_ANIM_START = RuntimeId.ToRuntimeId("MAP_PLAY_OUTGAME_ANIM_START");

        //需要一个球
        public static readonly int SET_BALL_NEED_RECOVER = RuntimeId.ToRuntimeId("SET_BALL_NEED_RECOVER");

        //重置时间倒计时
        public static readonly int RESET_ROUND_TIMER = RuntimeId.ToRuntimeId("RESET_ROUND_TIMER");

        //游戏结束
        public static readonly int MAP_BATTLE_FINISH = RuntimeId.ToRuntimeId("MAP_BATTLE_FINISH");

        // 当前关卡 configIndex 发生变化
        public static readonly int MAP_CURR_LEVEL_CHANGE = RuntimeId.ToRuntimeId("MAP_CURR_LEVEL_CHANGE");
    }
}
