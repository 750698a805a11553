/*
 * Serializable item inventory: out-of-game items with a count and an end time, and in-game items
 * with a count, each dictionary keyed by item id.
 */
using System.Collections.Generic;

namespace BrickGame.GameItem
{
    public class GameItemData
    {
        public Dictionary<int, OutGameItemBase> outGameItemDict;
        public Dictionary<int, InGameItemBase> inGameItemDict;
    }

    public class OutGameItemBase
    {
        public int id;
        public int count;
        public int endTime;
    }

    public class InGameItemBase
    {
        public int id;
        public int count;
    }
}
