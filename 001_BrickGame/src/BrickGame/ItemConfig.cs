/*
 * Describes one configured item by type, id, display text, icon and time limit.
 * ItemDataTable.IncreaseItem copies its type and id into a new stack.
 */
namespace BrickGame {
    public class ItemConfig {

        public ItemType type;
        public int itemId;
        public string name;
        public string icon;
        public string description;
        public long timeLimit;  // 0表示永久有效，>0 表示相对于最近一次获得的时间

        public override string ToString()
        {
            return string.Format("type = {0}, itemId = {1}, name = {2}, icon = {3}, timeLimit = {4}, description = {5}.", 
                type, itemId, name, icon, timeLimit, description);
        }

    }
}
