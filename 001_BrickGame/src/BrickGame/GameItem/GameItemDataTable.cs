/*
 * Saves the item inventory as JSON in GameItemData.data through the DataBase read and save cycle.
 * SetInitialData provides empty dictionaries, a successful read replaces them with the
 * deserialized data, and GetJsonData serializes the data for saving. Getters cast the enum id to
 * int and return 0 or null when the item is absent. Update methods add to a count or create the
 * entry, then mark the data for saving and send a change event with the item id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UniFramework;

namespace BrickGame.GameItem
{
    public class GameItemDataTable : DataBase
    {
        private GameItemData m_Data;

        protected override void SetInitialData()
        {
            m_Data = new GameItemData()
            {
                outGameItemDict = new Dictionary<int, OutGameItemBase>(),
                inGameItemDict = new Dictionary<int, InGameItemBase>()
            };
        }

        protected override string GetFileName()
        {
            return "GameItemData.data";
        }

        protected override void OnReadSucceed(string jsonStr)
        {
            // The whole object is replaced, so the initial empty dictionaries are discarded.
            m_Data = JsonConvert.DeserializeObject<GameItemData>(jsonStr);
        }

        protected override void OnReadDataCompleted()
        {
        }

        protected override string GetJsonData()
        {
            return JsonConvert.SerializeObject(m_Data);
        }

        public int GetOutItemCount(OutGameItemId itemId)
        {
            int count = 0;
            // TryGetValue leaves item null when the key is absent, so a missing item counts as 0.
            m_Data.outGameItemDict.TryGetValue((int)itemId, out OutGameItemBase item);
            if (item != null)
            {
                count = item.count;
            }

            return count;
        }

        public int GetInItemCount(InGameItemId itemId)
        {
            int count = 0;
            m_Data.inGameItemDict.TryGetValue((int)itemId, out InGameItemBase item);
            if (item != null)
            {
                count = item.count;
            }

            return count;
        }

        /// <summary>
        /// increment may be negative: a count of 3 with increment -1 becomes 2, and a new entry
        /// starts at the increment itself.
        /// </summary>
        public void UpdateOutItemCount(OutGameItemId itemId, int increment = 1)
        {
            if (m_Data.outGameItemDict.TryGetValue((int)itemId, out OutGameItemBase item))
            {
                item.count += increment;
            }
            else
            {
                // The key was just found absent, so this TryAdd always adds.
                m_Data.outGameItemDict.TryAdd((int)itemId, new OutGameItemBase()
                {
                    id = (int)itemId,
                    count = increment,
                    endTime = 0
                });
            }

            SaveMark();
            // The count has already changed when the event fires, so listeners read the new value.
            GameEvent.Send(ItemEvent.s_OnOutGameCountChange, itemId);
        }

        public void UpdateInItemCount(InGameItemId itemId, int increment = 1)
        {
            if (m_Data.inGameItemDict.TryGetValue((int)itemId, out InGameItemBase item))
            {
                item.count += increment;
            }
            else
            {
                m_Data.inGameItemDict.TryAdd((int)itemId, new InGameItemBase()
                {
                    id = (int)itemId,
                    count = increment
                });
            }

            SaveMark();
            GameEvent.Send(ItemEvent.s_OnInGameCountChange, itemId);
        }

        public long GetOutItemEndTime(OutGameItemId itemId)
        {
            long endTime = 0;
            m_Data.outGameItemDict.TryGetValue((int)itemId, out OutGameItemBase item);
            if (item != null)
            {
                // The stored int end time is widened to long.
                endTime = item.endTime;
            }

            return endTime;
        }

        /// <summary>
        /// Returns the stored instance, not a copy; edits made through it change the data but do
        /// not mark it for saving.
        /// </summary>
        public OutGameItemBase GetOutGameItem(OutGameItemId itemId)
        {
            m_Data.outGameItemDict.TryGetValue((int)itemId, out OutGameItemBase item);
            return item;
        }

        public InGameItemBase GetInGameItem(InGameItemId itemId)
        {
            m_Data.inGameItemDict.TryGetValue((int)itemId, out InGameItemBase item);
            return item;
        }
    }
}
