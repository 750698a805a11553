/*
 * Holds map state for the ball game mode: the whole map rectangle, a gun-assembly flag, and flags
 * and counters for effects, warnings and win tallies. Init only calls Clear, and Clear only resets
 * GunAssemblyMode, so every other field keeps its value across Init.
 */
using BrickGame.Config;


namespace BrickGame.Battle
{
    /// <summary>
    ///     小球玩法地图数据
    /// </summary>
    public class BallMapData : IBattleData
    {
        /// <summary>
        /// Starts as an empty MapRectData. SetTotalMapRect replaces it with the reference it is
        /// given.
        /// </summary>
        public MapRectData MapRectData { get; private set; } = new();

        /// <summary>
        ///     拿起炮台模式
        /// </summary>
        public bool GunAssemblyMode;
        
        public bool IsContinuousAnimStar; // 是否进入连续万能砖特效

        public int WinLeftBlockNum; // 胜利时剩余方块数

        public bool IsShowWarning; // 是否提示警告线

        public int ContinuousWinBuffAudio; // 连续砖块爆炸播放了哪一项声音

        /// <summary>
        /// 根据关卡数据，初始化地图等数据（游戏配置，开始关卡断流程）
        /// </summary>
        /// <param name="levelListConfig"></param>
        public void Init(BattleLevelListConfig levelListConfig)
        {
            Clear();
        }


        public void Clear()
        {
            GunAssemblyMode = false;
        }


        /// <summary>
        /// 设置全局地图区域
        /// </summary>
        /// <param name="rectData"></param>
        public void SetTotalMapRect(MapRectData rectData)
        {
            MapRectData = rectData;
        }

        /// <summary>
        ///     通过放置点Id获取实体物品数据
        /// </summary>
        /// <param name="placeId"></param>
        /// <returns></returns>
        public EntityData GetEntityDataByPlaceId(string placeId)
        {
            return null;
        }

        private void HandleInGameMapChange(string mapName, BattleMapConfig mapConfig)
        {
        }
    }
}
