/*
 * Keeps the player's items as a list of ItemData stacks, saved as JSON in ItemData.data. A stack
 * is identified by type, id and timeLimit together. Adding merges the count into a matching stack
 * or appends a new one. Removing subtracts from a stack and drops it at zero. Every real change
 * calls SaveMark. Lookups walk the list linearly and take the first match. Energy is the
 * ItemType.Energy stack with id 0.
 */
using System.Collections.Generic;
using UniFramework.Utils;
using Newtonsoft.Json;
using System;


namespace BrickGame {
    public class ItemDataTable : DataBase {

        /// <summary>
        /// Starts null and is replaced by SetInitialData or by a successful read.
        /// </summary>
        private ItemListData m_ListData = null;
        /// <summary>
        /// Id used for energy, so all energy shares one stack.
        /// </summary>
        private const int DEFAULT_ID = 0;


        protected override void SetInitialData()
        {
            m_ListData = new ItemListData() {
                itemList = new List<ItemData>()
            };
        }


        protected override string GetFileName()
        {
            return "ItemData.data";
        }


        protected override void OnReadSucceed(string jsonStr)
        {
            m_ListData = JsonConvert.DeserializeObject<ItemListData>(jsonStr);
        }


        protected override void OnReadDataCompleted()
        {
        }


        protected override string GetJsonData()
        {
            return JsonConvert.SerializeObject(m_ListData);
        }

        #region Energy
        public void IncreaseEnergy(int count) {
            IncreaseItem(ItemType.Energy, DEFAULT_ID, count);
        }

        public bool DecreaseEnergy(int count) {
            return DecreaseItem(ItemType.Energy, DEFAULT_ID, count);
        }
        
        /// <summary>
        /// Counts only the energy stack with id 0 and timeLimit 0, through GetItemCount's default
        /// arguments.
        /// </summary>
        public int GetEnergyCount() {
            return GetItemCount(ItemType.Energy);
        }
        #endregion
        

        public void IncreaseItem(ItemConfig config, int count = 1, long timeLimit = 0) {
            IncreaseItem(config.type, config.itemId, count, timeLimit);
        }


        public void IncreaseItem(ItemType type, int id, int count = 1, long timeLimit = 0)
        {
            // A zero count adds nothing, so no empty stack is created and no save is marked.
            if (count == 0) {
                return;
            }
            
            var itemData = CreateItemData(type, id, count, timeLimit);
            IncreaseItem(itemData);
        }


        public void IncreaseItem(List<ItemData> dataList) {
            foreach (var data in dataList) {
                IncreaseItem(data);
            }
        }


        public void IncreaseItem(ItemData data) {
            if (data == null) {
                return;
            }

            // ItemData does not override Equals, so Contains compares references. Passing an
            // object that is already in the list is rejected instead of doubling its count.
            if (m_ListData.itemList.Contains(data)) {
                UnityEngine.Debug.LogWarningFormat("Dev =====> IncreaseItem 重复数据？：{0}", data);
                return;
            }

            // 判断是否存在相同的，如果已经存在，就增大count，否则就添加
            var localData = GetItemData(data.type, data.id, data.timeLimit);
            // Example: holding 3 Energy (id 0, limit 0) and adding 2 leaves one stack of 5. The
            // incoming object is then not stored.
            if (localData != null) {
                localData.count += data.count;
            } else {
                localData = data;
                m_ListData.itemList.Add(localData);
            }

            OnItemCountChange(localData, data.count);

            SaveMark();
        }


        public bool DecreaseItem(ItemType type, int id, int count = 1, long timeLimit = 0) {
            ItemData data = GetItemData(type, id, timeLimit); 
            return DecreaseItem(data, count);
        }


        public bool DecreaseItem(string uuid, int count = 1) {
            ItemData data = GetItemData(uuid); 
            return DecreaseItem(data, count);
        }


        public bool DecreaseItem(ItemData data, int count = 1) {
            // A zero count is a successful no-op. It is checked before null, so DecreaseItem(null,
            // 0) returns true.
            if (count == 0) {
                return true;
            }

            if (data == null) {
                return false;
            }

            // Insufficient stock leaves the count untouched and returns false, so callers can use
            // the result as a spend check. Example: with 1 energy, a request for 2 returns false.
            if (data.count < count) {
                return false;
            }

            data.count -= count;
            // An emptied stack is removed, so later lookups find nothing and read 0.
            if (data.count == 0) {
                RemoveItemFormList(data);
            }
            
            OnItemCountChange(data, -count);

            SaveMark();

            return true;
        }


        private void RemoveItemFormList(string uuid) {
            RemoveItemFormList(GetItemData(uuid));
        }


        private void RemoveItemFormList(ItemData data) {
            if (data == null) {
                return;
            }

            if (!m_ListData.itemList.Contains(data)) {
                return;
            }

            m_ListData.itemList.Remove(data);
        }


        private void OnItemCountChange(ItemData data, int count = 1) {
            var type = data.type;
        }


        /// <summary>
        /// Returns the first stack with this uuid, or null. The callback returns true to stop the
        /// walk.
        /// </summary>
        private ItemData GetItemData(string uuid) {
            ItemData ret = null;
            IterateItemList(data =>
            {
                if (data.uuid != uuid) {
                    return false;
                }
                
                ret = data;
                return true;
            });
            
            return ret;
        }


        public int GetItemCount(ItemType type, int id = 0, long timeLimit = 0) {
            ItemData data = GetItemData(type, id, timeLimit); 
            // A missing stack reads as 0.
            return data?.count ?? 0;
        }


        private ItemData GetItemData(ItemType type, int id, long timeLimit = 0) {
            ItemData ret = null;
            
            IterateItemList(data =>
            {
                // timeLimit must match exactly. A timed stack and a permanent stack of the same
                // item are separate entries and are counted apart.
                if (data.type != type || data.id != id || data.timeLimit != timeLimit) {
                    return false;
                }
                
                ret = data;
                return true;
            });

            return ret;
        }


        public bool IsEnough(ItemType type, int id, int count, long timeLimit = 0) {
            int has = GetItemCount(type, id, timeLimit);
            
            return (has >= count);
        }


        /// <summary>
        /// Stops as soon as the callback returns true. The callback must not add or remove items,
        /// because a foreach over a List throws if the list changes.
        /// </summary>
        public void IterateItemList(Func<ItemData, bool> action) {
            if (action == null) {
                return;
            }

            foreach (var itemDataModel in m_ListData.itemList) {
                if (action.Invoke(itemDataModel)) {
                    return;
                }
            }
        }


        public void IterateItemList(Action<ItemData> action)
        {
            if (action == null) {
                return;
            }

            foreach (var itemDataModel in m_ListData.itemList) {
                action.Invoke(itemDataModel);
            }
        }



        public ItemData CreateItemData(ItemType type, int id, int count = 1, long timeLimit = 0) {
            return new ItemData() {
                type = type,
                id = id,
                count = count,
                uuid = Guid.NewGuid().ToString(),
                getTime = UtcTime.CurrentTimestamp,
                timeLimit = timeLimit
            };
        }

    }
}
