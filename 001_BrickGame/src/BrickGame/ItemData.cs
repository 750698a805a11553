using System;


namespace BrickGame {
    /// <summary>
    /// One stack of an item in the player's save; items with equal type, id and timeLimit share a
    /// stack.
    /// </summary>
    public class ItemData: IComparable {

        //~ 以下内容会被保存到用户的数据文件中

        public string uuid;

        public ItemType type;

        public int id;

        public int count;

        public long getTime;

        public long timeLimit; // 时长，秒为单位  

        public long endTime; // 结束时间，秒为单位； 先计算出来，避免排序的时候重复计算

        /// <summary>
        /// Orders only by timeLimit; any other object, or null, compares as equal.
        /// </summary>
        public  int CompareTo(object obj)
        {
            var comparable = obj as ItemData;
            if (comparable == null)
            {
                return 0;
            }

            if (comparable.timeLimit == timeLimit)
            {
                return 0;
            }
            
            // This item sorts after ones with a shorter positive limit; a limit of 0 (permanent)
            // sorts after every timed item.
            if (timeLimit == 0 || (comparable.timeLimit > 0 && comparable.timeLimit < timeLimit))
            {
                return 1;
            }

            return  -1;
        }

        public override string ToString() {
            return string.Format("ItemDataModel : uuid = {0}, type = {1}, id = {2}, count = {3}, ", 
                uuid, type, id, count) + string.Format("getTime = {0}, timeLimit = {1}", getTime, timeLimit);
        }
    }
}
