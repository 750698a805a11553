/*
 * Bundles a battle mode, a full level config and an enter type into one object.
 */
namespace BrickGame.Battle
{
    public class BattleEnterData
    {
        

        /// <summary>
        /// 方向类型，自动发射模式
        /// </summary>
        public BattleMode mode;

        public BattleFullLevelConfig levelConfig;

        public BattleEnterType enterType;
    }
}
