/*
 * Runs the battle as a state machine over MapStatus values. A controller for each of 13 statuses
 * is built lazily on first access and given this system. A transition exits the current
 * controller, enters the target and broadcasts the change, and OnUpdate ticks only the current
 * controller. NextBattleStatus moves on by asking the current controller for its next status.
 */
using System;
using System.Collections.Generic;
using UniFramework;
using UnityEngine;


namespace BrickGame.Battle
{
    public class BattleStatusSystem : IBattleSystem, IDisposable, IBattleUpdateSystem
    {
        private Dictionary<MapConst.MapStatus, IMapStatusController> m_BattleStatus;
        private MapConst.MapStatus m_CurrBattleStatus;

        /// <summary>
        /// These are the terminal statuses. Once in one of them, a request to enter BattleFinish is
        /// ignored.
        /// </summary>
        private readonly List<MapConst.MapStatus> m_EndStatusList = new List<MapConst.MapStatus>()
        {
            MapConst.MapStatus.BattleFinish,
            MapConst.MapStatus.BattleWin,
            MapConst.MapStatus.BattleFailed,
        };
        /// <summary>
        /// Reading this property builds the controllers when none exist, so once read it never
        /// returns null.
        /// </summary>
        private Dictionary<MapConst.MapStatus, IMapStatusController> BattleStatus
        {
            get
            {
                if (m_BattleStatus == null)
                {
                    Reset();
                }

                return m_BattleStatus;
            }
        }

        public BattleBase Battle { get; private set; }


        #region System

        public void Init(BattleBase battle)
        {
            this.Battle = battle;
            // Init only records Prepare; OnEnter for it runs in OnBattlePrepare.
            m_CurrBattleStatus = MapConst.MapStatus.Prepare;
        }

        /// <summary>
        /// Enters Prepare without exiting the current controller and without sending the exited
        /// event.
        /// </summary>
        public void OnBattlePrepare()
        {
            m_CurrBattleStatus = MapConst.MapStatus.Prepare;
            BattleStatus[m_CurrBattleStatus].OnEnter();
            GameEvent.Send(BattleEventStatus.MAP_STATUS_CHANGED, m_CurrBattleStatus);
        }

        public void NextBattleStatus()
        {
            var targetStatus = BattleStatus[m_CurrBattleStatus].GetNextStatus();
            EnterTargetStatus(targetStatus);
        }

        public void EnterTargetStatus(MapConst.MapStatus targetStatus, bool skipExit = false)
        {
            // For example, a current status of BattleWin with target BattleFinish returns here
            // with nothing changed. BattleWin with target Prepare goes on.
            if (targetStatus == MapConst.MapStatus.BattleFinish && m_EndStatusList.Contains(m_CurrBattleStatus))
            {
                return;
            }
            
            Debug.Log($"进入状态：{targetStatus}");
            var preStatus = m_CurrBattleStatus;
            var controller = BattleStatus[m_CurrBattleStatus];
            // With skipExit the old controller is cleared instead of exited, and MAP_STATUS_EXITED
            // is not sent. The changed event below is sent either way.
            if (skipExit)
            {
                controller.Clear();
            }
            else
            {
                controller.OnExit();
                GameEvent.Send(BattleEventStatus.MAP_STATUS_EXITED, preStatus);
            }

            // The current status is updated before OnEnter, so code reached from the target's
            // OnEnter sees the new status as current.
            m_CurrBattleStatus = targetStatus;
            BattleStatus[targetStatus].OnEnter();
            GameEvent.Send(BattleEventStatus.MAP_STATUS_CHANGED, targetStatus);
        }

        public void OnUpdate()
        {
            // A status without a controller is skipped rather than looked up.
            if (BattleStatus != null && BattleStatus.ContainsKey(m_CurrBattleStatus))
            {
                BattleStatus[m_CurrBattleStatus].OnUpdate();
            }
        }

        public void OnLateUpdate()
        {
        }

        /// <summary>
        /// Reading BattleStatus here first builds the controllers if none exist, then clears each
        /// one. With resetBattleStatus the map is dropped, so the next access builds fresh
        /// controllers, and the current status becomes BattleStart rather than Prepare.
        /// </summary>
        public void ClearAllBattleStatus(bool resetBattleStatus = false)
        {
            if (BattleStatus != null)
            {
                foreach (var controller in BattleStatus.Values)
                {
                    controller.Clear();
                }
            }

            if (resetBattleStatus)
            {
                m_BattleStatus = null;
                m_CurrBattleStatus = MapConst.MapStatus.BattleStart;
            }
        }

        private void Reset()
        {
            m_BattleStatus = new Dictionary<MapConst.MapStatus, IMapStatusController>
            {
                [MapConst.MapStatus.Prepare] = new MapBattlePrepareStatus(),
                [MapConst.MapStatus.BattleStart] = new MapBattleStartStatus(),
                [MapConst.MapStatus.RoundStart] = new MapRoundStartStatus(),
                [MapConst.MapStatus.WaitForShot] = new MapWaitForShotStatus(),
                [MapConst.MapStatus.BallRunning] = new MapBallRunningStatus(),
                [MapConst.MapStatus.BallSpeedUp] = new MapBallSpeedUpStatus(),
                [MapConst.MapStatus.RoundEnd] = new MapRoundEndStatus(),
                [MapConst.MapStatus.BattleFinish] = new MapBattleFinishStatus(),
                [MapConst.MapStatus.BattleWin] = new MapBattleWinStatus(),
                [MapConst.MapStatus.BattleFailed] = new MapBattleFailedStatus(),
                [MapConst.MapStatus.BattleRecover] = new MapBattleRecoverStatus(),
                [MapConst.MapStatus.RoundEndBuff] = new MapRoundEndBuffStatus(),
                [MapConst.MapStatus.RoundStartBuff] = new MapRoundStartBuffStatus(),
            };
            foreach (var kv in m_BattleStatus)
            {
                kv.Value.Init(this);
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
        }

        #endregion
    }
}
