/*
 * On a win, picks a reward drop list, records the win and opens the result window. A win counts as
 * a first win when the level id equals the current main level, which is read before OnBattleWin
 * records the win. First wins use the level's item group id for rewards, and other wins use the
 * default reward id.
 */
using UnityEngine;
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleWinFlowLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private BattleFullLevelConfig m_Config;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleResult(MapConst.BattleResult result)
        {
            if (result == MapConst.BattleResult.Win)
            {
                m_Config = m_Battle.Config;
                DoBattleWinFlow();
            }
        }

        private async void DoBattleWinFlow()
        {
            //1.获取奖励
            bool isFirstWin = false;
            int mainLvId = DataManager.BattleDataTable.GetCurrMainLevel();
            int id = m_Battle.Config.id;
            if (id== mainLvId)
            {
                isFirstWin = true;
            }
            var itemDropDownList = ItemConfigHelper.GetDropDownList(GetWinRewardId(isFirstWin));
            
            DataManager.BattleDataTable.OnBattleWin(id);
            //2.显示结算界面

            BattleResultWindowData viewData = new BattleResultWindowData()
            {
                isFirstWin = isFirstWin,
                fullLevelConfig = m_Config,
                dropDownList = itemDropDownList,
            };
          // Runs inside an async void method, so OnBattleResult returns before the window has been
          // shown.
          await GameModule.UI.ShowUIAsyncAwait<BattleResultViewWin>(viewData);
        }

        private int GetWinRewardId(bool isFirstWin)
        {
            if (!isFirstWin)
            {
                return DefaultConfigHelper.GetDefaultRewardId();
            }
            
            return m_Config.itemgroup_config_id;
        }

        public void Dispose()
        {
        }
    }
}
