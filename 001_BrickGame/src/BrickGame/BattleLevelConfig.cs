/*
 * Level row linking one map id, a difficulty UI value and an item group config id.
 */
namespace BrickGame
{
    public class BattleLevelConfig
    {
        public int id;
        
        public int map_id;

        public int map_diff_UI;

        public int itemgroup_config_id;
    }
}
