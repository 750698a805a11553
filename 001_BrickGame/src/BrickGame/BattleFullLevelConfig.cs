/*
 * Level-list row extended with a difficulty UI value and the gun part id that BattleState uses to
 * pick a gun.
 */
namespace BrickGame
{
    public class BattleFullLevelConfig : BattleLevelListConfig
    {
        
        public int map_diff_UI;
        
        public int gun_part_id;
    }
}
