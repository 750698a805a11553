/*
 * Groups the item group rows by group_id into a static dictionary, built lazily on the first read
 * of DropDownDatas and reused afterwards.
 */
using System.Collections.Generic;
namespace BrickGame
{
    public static class ItemConfigHelper
    {
        private static Dictionary<int, List<ItemGroupConfig>> m_DropDownDatas;
        public static Dictionary<int, List<ItemGroupConfig>> DropDownDatas
        {
            get
            {
                // Built once; rows parsed after this point are not reflected in the cache.
                if (m_DropDownDatas == null)
                {
                    m_DropDownDatas = new Dictionary<int, List<ItemGroupConfig>>();
                    // ItemGroupConfigAccessor is IAbsolute, so this call builds it if needed.
                    var itemGroupConfigAccessor = ConfigMgr.GetConfigAccessor<ItemGroupConfigAccessor>();
                    List<ItemGroupConfig> itemDataConfigs = itemGroupConfigAccessor.GetConfigList();
                    foreach (ItemGroupConfig itemConfig in itemDataConfigs)
                    {
                        if (!m_DropDownDatas.ContainsKey(itemConfig.group_id))
                        {
                            m_DropDownDatas.Add(itemConfig.group_id, new List<ItemGroupConfig>());
                        }
                        // Rows are appended in file order, so each group's list keeps the table
                        // order.
                        m_DropDownDatas[itemConfig.group_id].Add(itemConfig);
                    }
                }
                return m_DropDownDatas;
            }
        }

        public static List<ItemGroupConfig> GetDropDownList(int groupId)
        {
            // Indexing throws KeyNotFoundException for a groupId that has no rows.
            return DropDownDatas[groupId];
        }
    }
}
