namespace BrickGame.Battle
{
    /// <summary>
    /// 地图中失败后返回的数据
    /// </summary>
    public struct MapLoseData
    {
        /// <summary>
        /// Kill data, with the previous kill count kept for comparison.
        /// </summary>
        public MapKillData mapKillData { get; set; }
        
        /// <summary>
        /// 上一次数量
        /// </summary>
        public int LastKillNum { get; set; }
    }
}
