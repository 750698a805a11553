/*
 * Central flow handler. It passes status requests to BattleStatusLogic, routes battle results to
 * the recover or win flow, and turns map refresh and speed-up requests into BattleRefreshLogic
 * calls. A refresh updates the battle, sends the close-warning check and runs the win check. By
 * default it then broadcasts MAP_CLEAR_FRAME_DATA, which the ball, data and entity handlers answer
 * by clearing their frame data. Entering RoundEndBuff syncs the result checker's die dictionary.
 */
using System;
using Cysharp.Threading.Tasks;
using UniFramework;
using cfg;
using cfg.Enums;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleFlow : BattleEventHandle<BattleEventHandleFlow>
    {
        BattleStatusLogic m_BattleStatusLogic;
        BattleResultCheckLogic m_ResultCheckLogic;
        BattleRefreshLogic m_RefreshLogic;
        BattleRecoverFlowLogic m_RecoverFlowLogic;
        BattleWinFlowLogic m_BattleWinFlowLogic;
        protected override void OnInit()
        {
            m_BattleStatusLogic = m_Battle.GetLogic<BattleStatusLogic>();
            m_ResultCheckLogic = m_Battle.GetLogic<BattleResultCheckLogic>();
            m_RefreshLogic = m_Battle.GetLogic<BattleRefreshLogic>();
            m_RecoverFlowLogic = m_Battle.GetLogic<BattleRecoverFlowLogic>();
            m_BattleWinFlowLogic = m_Battle.GetLogic<BattleWinFlowLogic>();
        }

        void OnBattleInitFinished()
        {
            m_BattleStatusLogic.OnBattleInitFinished();
            m_RefreshLogic.OnBattleInitFinished();
            m_ResultCheckLogic.OnBattleInitFinished();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            if (status == MapConst.MapStatus.RoundEndBuff)
            {
               m_ResultCheckLogic.SyncDieDict();
            }
        }


        void OnBattleStatusExit(MapConst.MapStatus status)
        {
        }

        void OnBattleStatusRequire(MapConst.MapStatus status)
        {
            m_BattleStatusLogic.RequireEnterStatus(status);
        }

        void OnBattleStatusRequireNext()
        {
            m_BattleStatusLogic.OnBattleStatusRequireNext();
        }

        /// <summary>
        /// The no-argument form of MAP_REFRESH always clears frame data; only the bool form can
        /// skip the clear.
        /// </summary>
        void OnMapSceneRefresh()
        {
            OnMapSceneRefresh(true);
        }

        void OnMapSceneRefresh(bool clearFrameData)
        {
            m_RefreshLogic.UpdateInBattle();
            GameEvent.Send(BattleEventMapScene.MAP_CHECKCLOSE_WARNING);
            // Runs after UpdateInBattle and before the optional clear, so the win check sees the
            // updated map while this frame's data is still in place.
            m_ResultCheckLogic.CheckWin();
            if (clearFrameData)
                GameEvent.Send(BattleEventMapScene.MAP_CLEAR_FRAME_DATA);
        }

        void RunOnWaitAnimFinished(Action callback)
        {
            // Forget detaches the wait, so the listener returns at once and the callback is left
            // for BattleRefreshLogic to run.
            m_RefreshLogic.RunOnWaitAnimFinished(callback).Forget();
        }

        void DoCheckSpeedUp()
        {
            // The no-argument speed-up request passes a null callback, and ClearMapEntity in the
            // entity handler sends this form.
            DoCheckSpeedUp(null);
        }

        void DoCheckSpeedUp(Action<bool> callback)
        {
            m_RefreshLogic.DoCheckSpeedUp(callback).Forget();
        }

        void OnBattleResult(MapConst.BattleResult result)
        {
            // Results other than Failed and Win are ignored here; BattleRecoverFlowLogic also
            // tests for Failed itself.
            if (result == MapConst.BattleResult.Failed)
            {
                m_RecoverFlowLogic.OnBattleResult(result);
            }
            else if (result == MapConst.BattleResult.Win)
            {
                m_BattleWinFlowLogic.OnBattleResult(result);
            }
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitFinished);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
            AddEventListener(BattleEventStatus.REQUIRE_ENTER_NEXT_STATUS, OnBattleStatusRequireNext);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.REQUIRE_ENTER_TARGET_STATUS, OnBattleStatusRequire);
            AddEventListener<Action>(BattleEventMapScene.RUN_ON_MAP_ANIM_FINISHED, RunOnWaitAnimFinished);
            AddEventListener<MapConst.BattleResult>(NoticeConst.MAP_BATTLE_FINISH, OnBattleResult);
            // MAP_REFRESH and MAP_CHECK_SPEED_UP each get two listeners, one taking a payload and
            // one without.
            AddEventListener<bool>(BattleEventMapScene.MAP_REFRESH, OnMapSceneRefresh);
            AddEventListener(BattleEventMapScene.MAP_REFRESH,OnMapSceneRefresh);
            AddEventListener<Action<bool>>(NoticeConst.MAP_CHECK_SPEED_UP, DoCheckSpeedUp);
            AddEventListener(NoticeConst.MAP_CHECK_SPEED_UP, DoCheckSpeedUp);
        }
    }
}
