/*
 * Holds the player's BattleData save and the progress operations on it. DataBase loads it from
 * BattleData.data and falls back to SetInitialData when the file is empty or cannot be parsed.
 * Each method that changes the data calls SaveMark, so DataManager writes the JSON on its next
 * save pass. Winning the current main level moves the level up by one, while finishing a level
 * only raises the recorded finish index.
 */
using UnityEngine;
using UniFramework;
using UniFramework.Event;
using Newtonsoft.Json;

namespace BrickGame
{
    public class BattleDataTable:DataBase
    {
        private BattleData m_Data;
        
        protected override void SetInitialData()
        {
            // Defaults for a first run: levels start at 1, -1 marks that no level has been entered
            // or finished yet, and three free recoveries are granted.
            m_Data = new BattleData
            {
                currentMainLevel = 1,
                currentMainSmallLevel = 1,
                lastEnterLevel = -1,
                lastFinishLevel = -1,
                endlessLevel = 1,
                endlessRoundCount = 0,
                endlessLevelId = 0,
                totalBattleCount = 0,
                freeRecoverUseCount = 3
            };
            // Queues a save so the defaults reach disk even if nothing else changes later.
            SaveMark();
        }

        protected override string GetFileName()
        {
            return "BattleData.data";
        }

        protected override void OnReadSucceed(string jsonStr)
        {
            m_Data = JsonConvert.DeserializeObject<BattleData>(jsonStr);
        }

        protected override void OnReadDataCompleted()
        {
            
        }

        protected override string GetJsonData()
        {
            return JsonConvert.SerializeObject(m_Data);
        }

        // 新逻辑，关卡通关后解锁下一关
        public void OnBattleWin(int levelId)
        {
            // Only a win on the current level unlocks the next one. For example, winning level 3
            // while the current level is 5 changes nothing.
            if (levelId == GetCurrMainLevel())
            {
                GoNextLevel();
            }
        }

        public void AddBattleCount()
        {
            ChangeTotalBattleCount(1);
        }
        
        public void GoNextLevel()
        {
            m_Data.currentMainLevel++;
            SaveMark();
        }
        
        public void ChangeTotalBattleCount(int num)
        {
            m_Data.totalBattleCount+=num;
            SaveMark();
        }

        public void OnLevelEnter()
        {
            // AddBattleCount has already queued a save. This second SaveMark adds nothing, because
            // DataManager keeps one pending request per type.
            AddBattleCount();
            SaveMark();
        }
        
        public void OnLevelFinish(int levelIndex)
        {
            // Keeps lastFinishLevel as a running maximum. With 4 recorded, finishing 2 or 4
            // returns early, and finishing 6 stores 6.
            if(levelIndex <= m_Data.lastFinishLevel)
            {
                return;
            }
            m_Data.lastFinishLevel = levelIndex;
            SaveMark();
        }

        public int GetEndlessRoundCount()
        {
            return m_Data.endlessRoundCount;
        }

        public int GetCurrMainLevel()
        {
            return m_Data.currentMainLevel;
        }

        public int GetContinuousWinLevel()
        {
            return m_Data.TmpContinuousWinLevel;
        }
    }
}
