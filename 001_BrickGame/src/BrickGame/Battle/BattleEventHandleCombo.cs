/*
 * Asks BattleComboLogic to recount and broadcast the combo at three points: when frame entities
 * are hurt, on entering BattleStart, and on leaving RoundStart. The init-success event must come
 * first, because that is when the combo logic fetches the data it reads.
 */
using System.Collections.Generic;
using cfg;
using cfg.Enums;
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleEventHandleCombo : BattleEventHandle<BattleEventHandleCombo>
    {
        BattleComboLogic m_ComboLogic;

        protected override void OnInit()
        {
            m_ComboLogic = m_Battle.GetLogic<BattleComboLogic>();
        }

        void OnBattleInitSuccess()
        {
            m_ComboLogic.OnBattleInitFinished();
        }

        void OnMapEntityHurt(List<string> list)
        {
            m_ComboLogic.Refresh();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            // Among entered statuses, only BattleStart triggers a refresh.
            if (status == MapConst.MapStatus.BattleStart)
            {
                m_ComboLogic.Refresh();
            }
        }

        void OnBattleStatusExit(MapConst.MapStatus status)
        {
            if (status == MapConst.MapStatus.RoundStart)
            {
                m_ComboLogic.Refresh();
            }
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener<List<string>>(BattleEventEntity.MAP_FRAME_ENTITY_HURT, OnMapEntityHurt);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
        }
    }
}
