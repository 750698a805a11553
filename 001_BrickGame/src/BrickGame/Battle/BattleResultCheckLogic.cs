/*
 * Decides when a battle is won or lost by comparing kill tallies against the level's kill list,
 * whose keys either name an item directly or carry a groupId_ or blockId_ prefix that
 * IsKillFinished resolves against the matching tally. CheckWin tests the recorded deaths.
 * CheckFailed ends the battle when a live block reaches the upper line and stores how many kills
 * were still missing. CheckCanCompleteGame adds a candidate set of entities onto running tallies
 * to predict completion, and SyncDieDict reseeds those tallies from the recorded deaths.
 * OnBattleInitFinished must run before any of these.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using UniFramework;
using UniFramework.Utils;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleResultCheckLogic : IBattleLogic, IUpdateLogic
    {
        private BattleBase m_Battle;
        private MapEntityCtrl m_MapEntityCtrl;

        /// <summary>
        /// Running tallies used only by CheckCanCompleteGame: counts by block id for entities
        /// without a target group, and by target group id. Together with m_BlockItemDict they
        /// persist across calls until SyncDieDict or a new init replaces them.
        /// </summary>
        private Dictionary<string, int> m_BlockItemDict;
        private Dictionary<int,int> m_BlockIdDict;
        private Dictionary<int,int> m_GroupIdDict;

        private MapWinDTO m_WinDTO;

        private BattleMapStateData m_StateData;
        private BattleMapEntityData m_EntityData;
        private MapFullSaveConfig m_FullSaveConfig;

        private MapSceneBase BattleScene => m_Battle.BattleScene;

        private Dictionary<string, MapKillData> KillCheckList => m_WinDTO.KillList;

        private MapWinConfig WinConfig => m_FullSaveConfig.WinConfig;
        
        private MapConst.BattleResult BattleResult => m_StateData.battleResult;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitFinished()
        {
            m_MapEntityCtrl = BattleScene.GetController<MapEntityCtrl>();
            m_FullSaveConfig = m_Battle.ConfigSystem.GetConfig<MapFullSaveConfig>();
            m_StateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
            m_EntityData = m_Battle.DataSystem.GetData<BattleMapEntityData>();
            m_WinDTO = m_Battle.DataSystem.GetData<MapWinDTO>();

            m_BlockItemDict = new Dictionary<string, int>();
            m_BlockIdDict = new Dictionary<int, int>();
            m_GroupIdDict = new Dictionary<int, int>();
        }

        public void OnUpdate()
        {
        }

        public void OnLateUpdate()
        {
        }

        /// <summary>
        /// 检测是否可以通关
        /// </summary>
        /// <param name="entityIdList">方块</param>
        /// <returns></returns>
        public bool CheckCanCompleteGame(List<string> entityIdList)
        {
            // Ids missing from the entity dictionary are skipped. Each entity that is found adds
            // one to its item tally and to exactly one of the block or group tallies; a group id
            // of zero or below sends it to the block tally.
            foreach (var entityId in entityIdList)
            {
                if (m_MapEntityCtrl.EntityDict.TryGetValue(entityId, out var entity))
                {
                    EntityData entityData = entity.EntityData;
                    // TryAdd seeds a zero so the increment works the first time an id is seen;
                    // e.g. two entities with item id "A" add 2 to whatever "A" held before.
                    m_BlockItemDict.TryAdd(entityData.Id, 0);
                    m_BlockItemDict[entityData.Id] += 1;

                    if (entityData.DB.target_group_id <= 0)
                    {
                        m_BlockIdDict.TryAdd(entityData.BlockId, 0);
                        m_BlockIdDict[entityData.BlockId] += 1;
                    }
                    else
                    {
                        m_GroupIdDict.TryAdd(entityData.DB.target_group_id, 0);
                        m_GroupIdDict[entityData.DB.target_group_id] += 1;

                    }
                }
            }

            var itemDict = m_BlockItemDict;
            // The group and block tallies are keyed by int while the kill list keys are strings,
            // so they are converted before the check.
            var groupDict = BattleDataUtil.ConvertDictToStringKey(m_GroupIdDict);
            var blockDict = BattleDataUtil.ConvertDictToStringKey(m_BlockIdDict);
            return IsKillFinished(itemDict,groupDict,blockDict);
        }

        public void CheckWin()
        {
            // Once a result is set, it is not overwritten here.
            if (BattleResult!=MapConst.BattleResult.NoFinish)
            {
                return ;
            }
            var itemDict = m_EntityData.DieItemDict;
            var groupDict = BattleDataUtil.ConvertDictToStringKey(m_EntityData.DieTargetGroupIdItemDict);
            var blockDict = BattleDataUtil.ConvertDictToStringKey(m_EntityData.DieBlockIdItemDict);
            if (IsKillFinished(itemDict,groupDict,blockDict))
            {
                m_StateData.SetBattleResult(MapConst.BattleResult.Win);
            }
        }

        public bool IsKillFinished(Dictionary<string,int> dieDictRef,Dictionary<string,int> groupDict,Dictionary<string,int> blockDict)
        {
            // Starts true, so an empty kill list, or one where every KillNum is zero or below,
            // counts as finished.
            bool isFinish = true;
            // Keys of the form "prefix_id" check the group or block tallies by id; any other
            // prefix falls back to the item dictionary given. Keys without an underscore check
            // the item dictionary given by killData.EntityId.
            foreach (var (key, killData) in KillCheckList)
            {
                var dieRef = dieDictRef;
                string entityId;

                // Only the first two parts of the split are used; e.g. "blockId_12" checks
                // blockDict["12"], while "abc_7" checks the item dictionary under "7".
                var splitKey = key.Split("_");
                
                // 检查是否为非 entityId 的规则
                if (splitKey.Length > 1)
                {
                    var keyPrefix = splitKey[0];
                    entityId = splitKey[1];   // 使用分割后的部分作为 key
                    dieRef = keyPrefix switch
                    {
                        "groupId" => groupDict,
                        "blockId" => blockDict,
                        _ => dieRef
                    };
                }
                else
                {
                    entityId = killData.EntityId;       // 使用 entityId 作为 dieDict 的对应 key
                }

                if (killData.KillNum > 0)
                {
                    // A missing key counts as zero kills, and the first unmet target stops the
                    // loop.
                    if (!dieRef.TryGetValue(entityId, out int dieCount) || dieCount < killData.KillNum)
                    {
                        isFinish = false;
                        break;
                    }
                }
            }

            return isFinish;
        }

        public void CheckFailed()
        {
            if (BattleResult != MapConst.BattleResult.NoFinish)
            {
                return;
            }

            m_MapEntityCtrl.CheckLineUpperAssistBlock();
            var entityList = m_MapEntityCtrl.CheckLineUpperHaveBlock(1);
            if (!CommonUtils.IsNullOrEmpty(entityList))
            {
                for (var i = 0; i < entityList.Count; i++)
                {
                    var entity = entityList[i];
                    // Only a block that still has HP and is not already marked for destruction
                    // causes a loss. The first such block triggers recording of the remaining
                    // kills and sets Failed, and the loop stops there.
                    if (entity.ItemCollider.HP > 0)
                    {
                        if (!entity.DestroyReady)
                        {
                            var groupDict = BattleDataUtil.ConvertDictToStringKey(m_EntityData.DieTargetGroupIdItemDict);
                            var blockDict = BattleDataUtil.ConvertDictToStringKey(m_EntityData.DieBlockIdItemDict);
                            SetLoseItemDict(m_EntityData.DieItemDict, groupDict, blockDict);

                            m_StateData.SetBattleResult(MapConst.BattleResult.Failed);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the recorded death dictionaries instead of sharing them, so later increments in
        /// CheckCanCompleteGame leave the recorded deaths unchanged.
        /// </summary>
        public void SyncDieDict()
        {
            m_BlockItemDict = new Dictionary<string, int>(m_EntityData.DieItemDict);
            m_BlockIdDict = new Dictionary<int, int>(m_EntityData.DieBlockIdItemDict);
            m_GroupIdDict = new Dictionary<int, int>(m_EntityData.DieTargetGroupIdItemDict);
        }

        
        /// <summary>
        /// Builds, for each kill-list entry with a positive KillNum, the number of kills that were
        /// still needed; e.g. a KillNum of 10 with 7 recorded gives a LastKillNum of 3. Entries are
        /// stored under the resolved id, so two entries that resolve to the same id leave only the
        /// later one.
        /// </summary>
        private void SetLoseItemDict(Dictionary<string,int> dieDictRef,Dictionary<string,int> groupDict,Dictionary<string,int> blockDict)
        {
            Dictionary<string, MapLoseData> loseItemDict = new Dictionary<string, MapLoseData>();
            
            foreach (var (key, killData) in KillCheckList)
            {
                var dieRef = dieDictRef;
                string entityId;

                var splitKey = key.Split("_");
                
                // 检查是否为非 entityId 的规则
                if (splitKey.Length > 1)
                {
                    var keyPrefix = splitKey[0];
                    entityId = splitKey[1];   // 使用分割后的部分作为 key
                    dieRef = keyPrefix switch
                    {
                        "groupId" => groupDict,
                        "blockId" => blockDict,
                        _ => dieRef
                    };
                }
                else
                {
                    // Unprefixed keys always read the recorded item death tally here, whatever
                    // dictionary was passed in.
                    dieRef = m_EntityData.DieItemDict;
                    entityId = killData.EntityId;       // 使用 entityId 作为 dieDict 的对应 key
                }

                if (killData.KillNum > 0)
                {
                    int dieCount = dieRef.GetValueOrDefault(entityId, 0);
                    // Not clamped, so a death count above the target gives a negative value.
                    int lastKillNum = killData.KillNum - dieCount;
                    MapLoseData data = new MapLoseData()
                    {
                        mapKillData = killData,
                        LastKillNum = lastKillNum,
                    };
                    loseItemDict[entityId] = data;
                }
            }

            m_StateData.SetMapBattleLoseResultItemDict(loseItemDict);
        }

        /// <summary>
        /// Resets the result to NoFinish, which lets CheckWin and CheckFailed act again.
        /// </summary>
        public void Recover()
        {
            m_StateData.SetBattleResult(MapConst.BattleResult.NoFinish);
        }

        public void Dispose()
        {
        }
    }
}
