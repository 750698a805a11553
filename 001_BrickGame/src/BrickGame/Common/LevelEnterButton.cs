/*
 * A home-screen button that shows the player's current main level and, when pressed, adds one
 * energy and sends the enter-battle event carrying that level's full config. Awake caches the
 * battle data table, hooks up the click, subscribes to the level-change notice, then loads the
 * config accessor and refreshes. OnDestroy removes the notice listener, so a destroyed button is
 * not refreshed. RefreshBtn is the one place that updates both the label and the cached config.
 */
using BrickGame.Data;
using Cysharp.Threading.Tasks;
using HotFix.ConfigAccessor;
using HotFix.Event;
using HotFix.Manager;
using TMPro;
using UniFramework;
using UniFramework.Event;
using UnityEngine;
using UnityEngine.UI;

namespace BrickGame.Common
{
    public class LevelEnterButton : MonoBehaviour
    {
        [SerializeField] private Button m_ButtonLevelEnter;
        [SerializeField] private TextMeshProUGUI m_TMPLevel;

        private BattleDataTable m_BattleData;
        private BattleFullLevelConfigAccessor m_BattleFullLevelConfigAccessor;
        /// <summary>
        /// Holds the last config found for the shown level. It is null until a lookup succeeds and
        /// keeps its previous value when a lookup returns null.
        /// </summary>
        private BattleFullLevelConfig m_BattleFullLevelConfig;
        
        private void Awake()
        {
            m_BattleData = DataManager.BattleDataTable;
            m_ButtonLevelEnter.onClick.AddListener(UniTask.UnityAction(OnClickm_ButtonLevelEnterBtn));
            RegisterEvents();
            // Init runs after m_BattleData is assigned, because RefreshBtn reads it.
            Init();
        }

        private async UniTaskVoid OnClickm_ButtonLevelEnterBtn()
        {
            EnterCurrentLevel();
        }
        
        private void Init()
        {
            m_BattleFullLevelConfigAccessor = ConfigMgr.GetConfigAccessor<BattleFullLevelConfigAccessor>();
            RefreshBtn();
        }

        private void RefreshBtn()
        {
            var currMainLevel = m_BattleData.GetCurrMainLevel();
            var configCount = m_BattleFullLevelConfigAccessor.GetConfigCount();
            // Clamps the level to the last configured one: current level 25 with 20 configs shows
            // "Level.20" and looks up config 20.
            if (currMainLevel > configCount)
            {
                currMainLevel = configCount;
            }

            m_TMPLevel.text =$"Level.{currMainLevel}";
            var fullLevelConfig = m_BattleFullLevelConfigAccessor.GetConfig(currMainLevel);
            if (fullLevelConfig != null)
            {
                m_BattleFullLevelConfig = fullLevelConfig;
            }
        }

        private void AddEnergy()
        {
            DataManager.ItemDataTable.IncreaseEnergy(1);
        }

        private void EnterCurrentLevel()
        {
            AddEnergy();
            // Sends whatever m_BattleFullLevelConfig currently holds, which is null if no lookup
            // has succeeded yet.
            GameEvent.Send(LevelEvent.s_EnterBattle, m_BattleFullLevelConfig);
        }
        

        private void RegisterEvents()
        {
            // Adds RefreshBtn as the listener, so each level-change notice updates the label and
            // the cached config.
            GameEvent.AddEventListener(NoticeConst.MAP_CURR_LEVEL_CHANGE, RefreshBtn);
        }

        private void UnRegisterEvents()
        {
            GameEvent.RemoveEventListener(NoticeConst.MAP_CURR_LEVEL_CHANGE, RefreshBtn);
        }
 
        private void OnDestroy()
        {
           UnRegisterEvents();
           
        }
    }
}
