/*
 * Shows one progress icon per kill goal and keeps the kill counts on those icons up to date during
 * a battle. Init reads the win, entity and entity-state data from the battle's data system,
 * removes the earlier icons, and creates one item under the layout for each goal with a positive
 * kill count, keyed by goal id. A goal id is either "1" (all normal blocks), a plain entity id, or
 * a "groupId_N" or "blockId_N" pair; both the icon lookup and the recount branch on that form.
 * Listeners added in Start recount every icon when a target is destroyed or the map's entities
 * change.
 */
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class BattleTargetUI : EventMono
    {
        public RectTransform layout;
        public BattleTargetItemUI TargetItemUIPrefab;

        private BattleBase m_Battle;
        private MapEntityDTO m_EntityDTO;
        private MapWinDTO m_WinDTO;
        private BattleMapEntityData m_EntityData;
        /// <summary>
        /// Keys are KillList's own keys, so Add in Init meets no duplicate once ClearItem has
        /// emptied the dictionary.
        /// </summary>
        private readonly Dictionary<string, BattleTargetItemUI> m_ItemDict = new Dictionary<string, BattleTargetItemUI>();
        /// <summary>
        /// Goal id for all normal blocks, compared as the string "1".
        /// </summary>
        private const int kMNormalBlockType = 1;

        void Start()
        {
            // Listeners attach in Start, so this component does not receive events raised before
            // its first frame.
            AddEvent();
        }

        /// <summary>
        /// 初始化所有小球目标
        /// </summary>
        public void Init(BattleBase battle)
        {
            m_Battle = battle;

            m_WinDTO = m_Battle.DataSystem.GetData<MapWinDTO>();
            m_EntityDTO = m_Battle.DataSystem.GetData<MapEntityDTO>();
            m_EntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();

            // Clearing first lets Init run again for a new level without leaving the previous
            // level's icons behind.
            ClearItem();

            foreach (KeyValuePair<string, MapKillData> kv in m_WinDTO.KillList)
            {
                // Goals with a zero or negative kill count get no icon.
                if (kv.Value.KillNum > 0)
                {
                    BattleTargetItemUI item = Instantiate(TargetItemUIPrefab, layout);
                    string resIconName = GetIconResName(kv.Key);
                    item.Init(new BattleTargetProgressInfo(kv.Key, kv.Value.KillNum, resIconName));
                    m_ItemDict.Add(kv.Key, item);
                }
            }
        }

        /// <summary>
        /// 清空所有小球目Icon
        /// </summary>
        private void ClearItem()
        {
            foreach (KeyValuePair<string, BattleTargetItemUI> kv in m_ItemDict)
            {
                BattleTargetItemUI ctrl = kv.Value;
                // Unity's overloaded null check reports destroyed objects as null, so items
                // already destroyed elsewhere are skipped.
                if (ctrl == null || ctrl.gameObject == null)
                {
                    continue;
                }

                Destroy(ctrl.gameObject);
            }

            m_ItemDict.Clear();
        }
        
        private string GetIconResName(string entityId)
        {
            string resIconName = "";

            if (entityId == kMNormalBlockType.ToString())
            {
                resIconName = DefaultConfigHelper.GetBattleTargetNormalBlockIconName();
                return resIconName;
            }

            // An id with no underscore, such as "2005", splits into one part and takes its icon
            // from that entity's DB row.
            string[] strings = entityId.Split("_");
            if (strings.IsNullOrEmpty() || strings.Length < 2)
            {
                resIconName = m_EntityDTO.DataDict[entityId].DB.res_icon;
                return resIconName;
            }

            int dbId;
            // For "blockId_12", strings[1] parses to 12. A suffix that does not parse leaves dbId
            // 0. A prefix other than the two handled here returns an empty name.
            int.TryParse(strings[1], out dbId);
            if (strings[0] == "groupId")
            {
                BattleTargetGroupConfig targetGroup = ConfigMgr.GetConfigAccessor<BattleTargetGroupConfigAccessor>().GetConfig(dbId);
                resIconName = targetGroup.res_icon;
            }
            else if (strings[0] == "blockId")
            {
                BlockConfig block = ConfigMgr.GetConfigAccessor<BlockConfigAccessor>().GetConfig(dbId);
                resIconName = block.res_icon;
            }

            return resIconName;
        }

        private void OnTargetItemDestroy(bool state)
        {
            // The MAP_ENTITY_CHANGE handler ignores a true flag, and only false starts a recount.
            if (state)
            {
                return;
            }

            OnTargetItemDestroy();
        }

        /// <summary>
        /// Recomputes each icon's kill count in a fixed order: normal-block type, exact entity id,
        /// then the target group or block id its prefix names, and the first positive match wins.
        /// </summary>
        private void OnTargetItemDestroy()
        {
            foreach (KeyValuePair<string, BattleTargetItemUI> kv in m_ItemDict)
            {
                BattleTargetItemUI ctrl = kv.Value;

                string entityId = ctrl.Info.targetId;
                int dbId = 0;
                // A numeric id keeps its value in dbId. Otherwise the failed parse resets dbId to
                // 0 and the part after the first underscore is parsed, so "groupId_7" gives 7.
                if (!int.TryParse(entityId, out dbId))
                {
                    string[] strings = entityId.Split("_");
                    if (!strings.IsNullOrEmpty())
                    {
                        if (strings.Length > 1)
                        {
                            int.TryParse(strings[1], out dbId);
                        }
                    }
                }

                // A goal with no positive match drops to 0 kills, e.g. "blockId_12" before any
                // block 12 has died.
                int killedCount = 0;
                if (entityId == kMNormalBlockType.ToString())
                {
                    // No key check is made here, so this branch relies on DieTypeItemDict holding
                    // a NormalBlock entry.
                    killedCount = m_EntityData.DieTypeItemDict[MapConst.BlockType.NormalBlock];
                }
                else if (m_EntityData.DieItemDict.ContainsKey(entityId) && m_EntityData.DieItemDict[entityId] > 0)
                {
                    killedCount = m_EntityData.DieItemDict[entityId];
                }
                else if (entityId.StartsWith("groupId_") && m_EntityData.DieTargetGroupIdItemDict.ContainsKey(dbId) && m_EntityData.DieTargetGroupIdItemDict[dbId] > 0)
                {
                    killedCount = m_EntityData.DieTargetGroupIdItemDict[dbId];
                }
                else if (entityId.StartsWith("blockId_") && m_EntityData.DieBlockIdItemDict.ContainsKey(dbId) && m_EntityData.DieBlockIdItemDict[dbId] > 0)
                {
                    killedCount = m_EntityData.DieBlockIdItemDict[dbId];
                }

                // The count goes into the item's info first so that Refresh draws the new value.
                ctrl.Info.RefreshKilledCount(killedCount);
                ctrl.Refresh();
            }
        }

        private void AddEvent()
        {
            AddEventListener(BattleEventEntity.s_TargetItemDestroy, OnTargetItemDestroy);
            AddEventListener<bool>(BattleEventEntity.MAP_ENTITY_CHANGE, OnTargetItemDestroy);
        }
    }
}
