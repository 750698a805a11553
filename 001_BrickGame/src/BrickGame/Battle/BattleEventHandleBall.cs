/*
 * Ties the ball and shot logic to the battle flow. Entering WaitForShot refills the ball pool, and
 * entering BallRunning fires the shot. Leaving WaitForShot ends aiming and clears frame data, and
 * leaving BallRunning checks whether balls are still moving. Aim change, aim shot and aim cancel
 * events go to BattleShotLogic. A bottom-wall trigger reports the ball with that id as out.
 */
using cfg;
using cfg.Enums;
using Cysharp.Threading.Tasks;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleEventHandleBall : BattleEventHandle<BattleEventHandleBall>
    {
        MapBallLogic m_MapBallLogic;
        BattleShotLogic m_BallShotLogic;

        protected override void OnInit()
        {
            m_MapBallLogic = m_Battle.GetLogic<MapBallLogic>();
            m_BallShotLogic = m_Battle.GetLogic<BattleShotLogic>();
        }

        void OnBattleInitSuccess()
        {
            m_MapBallLogic.OnBattleInitSuccess();
            m_BallShotLogic.OnBattleInitSuccess();
        }

        void OnBattleStatusChange(MapConst.MapStatus status)
        {
            // Only these two statuses act here; every other status is ignored on entry, and the
            // same holds on exit.
            switch (status)
            {
                case MapConst.MapStatus.WaitForShot:
                    m_MapBallLogic.RefreshBallPool();
                    break;
                case MapConst.MapStatus.BallRunning:
                    m_BallShotLogic.DoShot();
                    break;
            }
        }

        void OnBattleStatusExit(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.WaitForShot:
                    // Leaving WaitForShot does the same frame-data clear that a
                    // MAP_CLEAR_FRAME_DATA broadcast triggers, right after aiming is closed.
                    m_BallShotLogic.OnAimEnd();
                    OnNeedClearFrame();
                    break;
                case MapConst.MapStatus.BallRunning:
                    m_BallShotLogic.CheckBallIsRunning();
                    break;
            }
        }

        void OnNeedClearFrame()
        {
            m_MapBallLogic.ClearFrame();
        }

        void OnAimChange(BattleAimData aimData)
        {
            m_BallShotLogic.OnAimChange(aimData);
        }

        void OnAimShot(BattleAimData aimData)
        {
            m_BallShotLogic.OnAimShot(aimData);
        }

        void OnAimCancel()
        {
            m_BallShotLogic.OnAimCancel();
        }

        /// <summary>
        /// The string is the id of the ball that touched the bottom wall, and
        /// MapBallLogic.OnBallOut receives it unchanged.
        /// </summary>
        void OnBottomWallTrigger(string ballId)
        {
            m_MapBallLogic.OnBallOut(ballId);
        }

        protected override void AddEvent()
        {
            AddEventListener(BattleEvent.ON_BATTLE_INIT_SUCCESS, OnBattleInitSuccess);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_CHANGED, OnBattleStatusChange);
            AddEventListener<MapConst.MapStatus>(BattleEventStatus.MAP_STATUS_EXITED, OnBattleStatusExit);
            AddEventListener<string>(NoticeConst.MAP_BOTTOMWALL_TRIGGER, OnBottomWallTrigger);
            AddEventListener(BattleEvent.ON_AIM_CANCEL, OnAimCancel);
            AddEventListener<BattleAimData>(BattleEventAim.ON_AIM_CHANGE, OnAimChange);
            AddEventListener<BattleAimData>(BattleEventAim.ON_AIM_SHOT, OnAimShot);
            AddEventListener(BattleEventMapScene.MAP_CLEAR_FRAME_DATA, OnNeedClearFrame);
        }
    }
}
