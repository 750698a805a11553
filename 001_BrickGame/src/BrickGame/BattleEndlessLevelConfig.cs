/*
 * Endless-mode level row: the shared level-list fields plus a list of first-round HP values.
 */
using System.Collections.Generic;

namespace BrickGame
{
    [System.Serializable]
    public class BattleEndlessLevelConfig : BattleLevelListConfig
    {
        public List<int> round1_hp;
    }
}
