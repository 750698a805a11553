/*
 * Base level row holding several map ids and one item group config id. The endless and full level
 * rows extend it.
 */
using System.Collections.Generic;

namespace BrickGame
{
    public class BattleLevelListConfig
    {
        public int id;
        
        public List<int> map_id_array;

        public int itemgroup_config_id;
    }
}
