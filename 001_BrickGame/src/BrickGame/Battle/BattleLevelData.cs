/*
 * Tracks progress through a level made of several maps. InitByLevelId or InitByLevelConfig loads
 * the level's ordered map ids, and the stage methods move a one-based stage index through them.
 * Entering a stage looks up the level and map configs for that stage's map id. Every stage after
 * the first also sends a stage-change event. The class keeps running counters for destroyed
 * blocks, extra balls and extension lines, and Clear resets them.
 */
using BrickGame.Config;
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleLevelData : IBattleData
    {
        private readonly List<int> m_MapLevelArray = new();
        private BattleLevelListConfig m_LevelConfig;
        /// <summary>
        /// One-based, so stage 1 reads m_MapLevelArray[0]. InitByLevelConfig sets it to 1, and
        /// Clear does not reset it.
        /// </summary>
        private int m_CurStageIndex;//当前关卡数
        private int m_ExtraBallNum = 0; //拿到的额外小球数
        private int m_BattleDieBlockCount = 0; //战斗消除的方块数
        private int m_ExtendLineNum = 0; //延长线数

        public void Clear()
        {
            m_MapLevelArray.Clear();
            m_LevelConfig = null;
            m_ExtraBallNum = 0;
            m_BattleDieBlockCount = 0;
            m_ExtendLineNum = 0;
        }

        /// <summary>
        ///     根据地图id初始化数据
        /// </summary>
        public void InitByLevelId(int levelId)
        {
            var levelConfig = ConfigMgr.GetConfigAccessor<BattleFullLevelConfigAccessor>().GetConfig(levelId);
            if (levelConfig == null)
            {
                // For an unknown id, the error is logged and existing state is kept, because Clear
                // only runs inside InitByLevelConfig.
                Debug.LogError($"不存在该地图关卡:{levelId}");
                return;
            }

            InitByLevelConfig(levelConfig);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="levelConfig"></param>
        public void InitByLevelConfig(BattleLevelListConfig levelConfig)
        {
            // Clear runs first so map ids from an earlier level are not left ahead of the new
            // ones.
            Clear();
            m_CurStageIndex = 1;
            m_LevelConfig = levelConfig;
            // The ids are copied into this list, so stage lookup reads this copy rather than the
            // config.
            m_MapLevelArray.AddRange(levelConfig.map_id_array);
        }

        /// <summary>
        /// 开始第一关
        /// </summary>
        public void StartFirstStage()
        {
            SelectStage(1);
        }

        public void EnterNextStage()
        {
            SelectStage(m_CurStageIndex + 1);
        }

        /// <summary>
        /// Expects stage to be between 1 and the map count. EnterStage reads m_MapLevelArray[stage
        /// - 1], so stage 3 reads index 2.
        /// </summary>
        public void SelectStage(int stage)
        {
            m_CurStageIndex = stage;
            EnterStage();
        }

        private void EnterStage()
        {
            // With no map ids loaded, nothing else happens, but SelectStage has already changed
            // m_CurStageIndex.
            if (m_MapLevelArray == null || m_MapLevelArray.Count == 0)
            {
                return;
            }
            int targetLevelId = m_MapLevelArray[m_CurStageIndex - 1];
            // 进入下一关
            var battleLevelConfig = ConfigMgr.BattleLevelConfigAccessor.GetConfig(targetLevelId);
            var battleMapConfig = ConfigMgr.BattleMapConfigAccessor.GetConfig(battleLevelConfig.map_id);
            DestroyAllBlock();
            // Stage 1 raises no stage-change event. Only later stages send one.
            if (m_CurStageIndex > 1)
            {
                //切换关卡
                UniFramework.GameEvent.Send(BattleEvent.CHANGE_LEVEL_STAGE_IN_BATTLE);
            }
        }

        private void DestroyAllBlock()
        {
            DisableAllBuffs();
        }

        private void DisableAllBuffs()
        {
        }

        /// <summary>
        /// True once the current stage is the level's last map.
        /// </summary>
        public bool CheckLevelFinish()
        {
            // With 3 maps, stages 1 and 2 give false and stage 3 gives true. With an empty list,
            // any non-negative index gives true.
            return m_CurStageIndex >= m_MapLevelArray.Count;
        }

        /// <summary>
        /// 获取当前关卡序号
        /// </summary>
        /// <returns></returns>
        public int GetCurLevelIndex()
        {
            return m_CurStageIndex;
        }

        public int GetCurBattleLevelId()
        {
            // Returns 0 when no level config is loaded, including after Clear.
            return m_LevelConfig?.id ?? 0;
        }

        public int GetCurBattleLevelNum()
        {
            return m_MapLevelArray?.Count ?? 0;
        }

        public BattleLevelListConfig GetLevelConfig() {
            return m_LevelConfig;
        }

        /// <summary>
        /// 添加被击碎方块数
        /// </summary>
        /// <param name="num"></param>
        public void AddDieBlockCount(int num)
        {
            m_BattleDieBlockCount += num;
        }

        /// <summary>
        /// 获取方块被击碎数量
        /// </summary>
        /// <returns></returns>
        public int GetDieBlockCount()
        {
            return m_BattleDieBlockCount;
        }
        /// <summary>
        /// 设置额外道具数量
        /// </summary>
        /// <param name="value"></param>
        public void SetExtraBallNum(int value)
        {
            m_ExtraBallNum = value;
        }
        /// <summary>
        /// 获取额外道具数量
        /// </summary>
        /// <returns></returns>
        public int GetExtraBallNum()
        {
            return m_ExtraBallNum;
        }
        /// <summary>
        /// 设置延长线数量
        /// </summary>
        /// <param name="value"></param>
        public void SetExtendLineNum(int value)

        {
            m_ExtendLineNum = value;
        }

        /// <summary>
        /// 获取延长线数量
        /// </summary>
        /// <returns></returns>
        public int GetExtendLineNum()
        {
            return m_ExtendLineNum;
        }
    }
}
