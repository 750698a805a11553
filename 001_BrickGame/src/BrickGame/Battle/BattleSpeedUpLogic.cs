/*
 * Drives the ball speed-up phase of the battle status flow. Entering the BallSpeedUp status raises
 * the squared speed of every simulated ball and sends a scene speed scale, unless the shot is
 * already finished, the battle has a result or the balls need recovering. While in that status,
 * OnUpdate keeps refreshing the map; when one of those conditions appears, it recycles all balls
 * and sends a skip event once. Leaving the status resets the scene speed to 1 and turns off the
 * death-cycle controller's updates.
 */
using UnityEngine;
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleSpeedUpLogic : IBattleLogic, IUpdateLogic
    {
        private BattleBase m_Battle;
        private MapBallItemController m_BallCtrl;
        private MapBallDeathCycleController m_DeathCycleCtrl;

        private MapConstDTO m_ConstDTO;
        private BattleMapStateData m_StateData;

        /// <summary>
        /// Set after a skip so that OnUpdate recycles the balls and sends the skip event only once;
        /// Clear resets it on entering and on leaving the status.
        /// </summary>
        private bool m_WaitForExit;
        
        private bool m_InSpeedUpStatus;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_BallCtrl = m_Battle.BattleScene.GetController<MapBallItemController>();
            m_DeathCycleCtrl = m_Battle.BattleScene.GetController<MapBallDeathCycleController>();
            m_ConstDTO = m_Battle.DataSystem.GetData<MapConstDTO>();
            m_StateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
        }

        public void OnBattleStatusChange(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.BattleStart:
                    break;
                case MapConst.MapStatus.BallSpeedUp:
                    m_InSpeedUpStatus = true;
                    DoCheckSpeedUp();
                    break;
            }
        }

        public void OnBattleStatusExit(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.BallSpeedUp:
                    m_InSpeedUpStatus = false;
                    DoSpeedReset();
                    break;
            }
        }

        public void OnUpdate()
        {
            if (!m_InSpeedUpStatus)
            {
                return;
            }
            if (m_WaitForExit)
            {
                return;
            }
            GameEvent.Send(BattleEventMapScene.MAP_REFRESH);
            if (CheckSkip())
            {
                m_BallCtrl.RecycleAll();
                m_WaitForExit = true;
                GameEvent.Send(BattleEventMapScene.ON_SPEED_UP_SKIP);
                return;
            }
            
            GameEvent.Send(NoticeConst.MAP_FRAME_BALL_TRIGGER);
        }

        public void OnLateUpdate()
        {
        }

        private void DoCheckSpeedUp()
        {
            Clear();
            // When a skip condition already holds on entry, nothing is sped up and no skip event
            // is sent here; OnUpdate sends it on the next frame.
            if (CheckSkip())
            {
                return;
            }

            DoSpeedUp();
        }

        private void DoSpeedUp()
        {
            DoBallSpeedUp();
            SendSpeedUpGlobalEvent();
        }

        private void DoSpeedReset()
        {
            Clear();
            SendSpeedResetGlobalEvent();
        }

        private void DoBallSpeedUp()
        {
            // Multiplies the base speed before squaring; e.g. a BallSpeed of 10 with a BallSpeedUp
            // of 2 gives 400.
            var speedSqr = UnityEngine.Mathf.Pow(m_ConstDTO.BallSpeed * m_ConstDTO.BallSpeedUp,2);
            for (int i = 0; i < m_BallCtrl.BallList.Count; i++)
            {
                var ball = m_BallCtrl.BallList[i];
                // Only balls whose bodies are simulated are changed; the others keep their stored
                // value.
                if (ball.RB.simulated)
                {
                    ball.BallCollider.SpeedSqr = speedSqr;
                }
            }
        }

        private void SendSpeedUpGlobalEvent()
        {
            var scale = m_ConstDTO.AnimSpeedUp;
            GameEvent.Send(NoticeConst.MAP_SCENE_SET_SPEED, scale);
        }

        private void SendSpeedResetGlobalEvent()
        {
            m_DeathCycleCtrl.SetUpdateEnable(false);
            GameEvent.Send(NoticeConst.MAP_SCENE_SET_SPEED, 1f);
        }

        private bool CheckSkip()
        {
            // The checks run in order: shot finished, battle result set, then balls needing
            // recovery.
            if (m_BallCtrl.ShotFinish)
            {
                return true;
            }

            if (m_StateData.battleResult != MapConst.BattleResult.NoFinish)
            {
                return true;
            }

            return m_StateData.BallNeedRecover;

        }
        
        public void Clear()
        {
            m_WaitForExit = false;
        }

        public void Dispose()
        {
        }
    }
}
