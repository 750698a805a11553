/*
 * Carries the finished level's config, its dropped item groups and a first-win flag into the
 * result window.
 */
using System.Collections.Generic;

namespace BrickGame.Battle
{
    public class BattleResultWindowData
    {
        public BattleFullLevelConfig fullLevelConfig;
        public List<ItemGroupConfig> dropDownList;
        public bool isFirstWin;
    }
}
