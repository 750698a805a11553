/*
 * Fires the balls of a round one at a time along the aimed vector and reports each frame whether
 * the shot flow and the battle have ended. The aim callbacks move, show or hide the ball pool and
 * store the shot vector. DoShot then snapshots the ball list, resets the counters and starts the
 * per-frame loop in OnUpdate, which releases a ball every BallShotLerpTime of physics time until
 * the state data's ball count is reached. CheckBallIsRunning stops the loop, and
 * OnBattleInitSuccess must run first to resolve the controllers and data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniFramework;

namespace BrickGame.Battle
{
    public class BattleShotLogic : IBattleLogic, IUpdateLogic
    {
        private BattleBase m_Battle;
        private MapBallItemController m_BallCtrl;
        private MapBallDeathCycleController m_DeathCycleCtrl;
        private MapAimLineCtrl m_AimCtrl;

        private MapConstDTO m_ConstDTO;
        private BattleMapStateData m_StateData;

        /// <summary>
        /// Seconds since DoShot, built up from the fixed delta time and compared with
        /// SpeedUpWaitTime.
        /// </summary>
        private float m_BallRunningTc;
        
        /// <summary>
        /// Physics time since the last ball left; it resets to zero on each release.
        /// </summary>
        private float m_ShotTc;
        /// <summary>
        /// Number of balls released so far, which is also the index of the next ball in m_BallList.
        /// </summary>
        private int m_ShotCount;

        private bool m_IsShoting;

        private Vector2 m_ShotVec;
        private List<MapBallEntity> m_BallList = new List<MapBallEntity>();

        /// <summary>
        /// Squared launch speed given to each released ball's collider.
        /// </summary>
        private float m_SpeedSqr;

        private bool m_IsBallRunning;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        public void OnBattleInitSuccess()
        {
            m_BallCtrl = m_Battle.BattleScene.GetController<MapBallItemController>();
            m_AimCtrl = m_Battle.BattleScene.GetController<MapAimLineCtrl>();
            m_DeathCycleCtrl = m_Battle.BattleScene.GetController<MapBallDeathCycleController>();

            m_ConstDTO = m_Battle.DataSystem.GetData<MapConstDTO>();
            m_StateData = m_Battle.DataSystem.GetData<BattleMapStateData>();
        }

        /// <summary>
        /// 小球实际开始的时候调用
        /// </summary>
        private void Clear()
        {
            m_BallCtrl.Clear();
            m_BallList.Clear();
            m_ShotTc = 0;
            m_ShotCount = 0;
            m_BallRunningTc = 0;
            m_IsShoting = false;
        }
        
        public void DoShot()
        {
            m_IsBallRunning = true;
            GameEvent.Send(NoticeConst.CLOSE_BATTLE_INTRODUCE_WINDOW);
            Clear();

            MapConstDTO configDto = m_Battle.DataSystem.GetData<MapConstDTO>();
            // Squared once per shot; e.g. a BallSpeed of 12 gives 144.
            m_SpeedSqr = UnityEngine.Mathf.Pow(configDto.BallSpeed,2);
            
            //复制球列表，用于发射动画
            m_BallList = new List<MapBallEntity>(m_BallCtrl.BallList);
            m_IsShoting = true;
            // Places the balls at the aim line's x position before the first release.
            m_BallCtrl.SetBallPosX(m_AimCtrl.ballPosX);
            GameEvent.Send(NoticeConst.MAP_SCENE_SET_SPEED, 1f);
            GameEvent.Send(NoticeConst.MAP_SCENE_SET_SPEED, 1f);
            GameEvent.Send(NoticeConst.REFRESH_ROUND_TIMER);
            
            m_DeathCycleCtrl.RefreshBallList();
            m_DeathCycleCtrl.SetUpdateEnable(true);
        }

        public void CheckBallIsRunning()
        {
            //临时：技能打断，满速度移动的小球不移动，位置在开始点
            if (m_IsShoting && m_ShotCount < m_BallList.Count)
            {
                // The ball at index m_ShotCount was shown by the previous release but never
                // launched, so it is hidden here.
                m_BallList[m_ShotCount].gameObject.SetActive(false);
            }

            m_IsBallRunning = false;
            
        }

        public void OnUpdate()
        {
            if (!m_IsBallRunning)
            {
                return;
            }
            
            if (m_IsShoting)
            {
                m_ShotTc += Physics2dUpdater.Physics2dDeltaTime;
                // At most one ball leaves per frame, even when the built-up time covers several
                // intervals, because the counter is reset to zero instead of reduced.
                if (m_ShotTc >= m_ConstDTO.BallShotLerpTime)
                {
                    m_ShotTc = 0;
                    DoOneShot();

                    // CurrBallNum is read from the state data each frame; once that many balls are
                    // out, releasing stops.
                    if (m_ShotCount>=m_StateData.CurrBallNum)
                    {
                        OnShotAll();
                    }
                }
            }

            m_BallRunningTc += Time.fixedDeltaTime;

            GameEvent.Send(BattleEventMapScene.MAP_REFRESH);
            
            //准备结束
            bool isShotFlowEnd = (m_BallRunningTc > m_ConstDTO.SpeedUpWaitTime && !m_IsShoting)
                                 || m_BallCtrl.ShotFinish;

            //战斗结束了
            bool isBattleEnd = m_StateData.battleResult != MapConst.BattleResult.NoFinish ||
                              m_StateData.BallNeedRecover;

            // Listeners receive the end flags every frame and decide whether to move on. The flow
            // counts as ended once SpeedUpWaitTime has passed with all balls released, or when the
            // ball controller reports the shot finished.
            GameEvent.Send(BattleEvent.ON_SHOT_FRAME_INFO, new BattleShotFrameInfo(){isShotFlowEnd = isShotFlowEnd, isBattleEnd = isBattleEnd});
            GameEvent.Send(NoticeConst.MAP_FRAME_BALL_TRIGGER);
        }

        public void OnLateUpdate()
        {
        }

        private void DoOneShot()
        {
            m_ShotCount++;

            // 获取当前小球
            var currentBallRB = m_BallList[m_ShotCount - 1].RB;
            // Each release activates the ball, enables simulation and sets its velocity to the
            // stored aim vector, so OnAimShot must have set m_ShotVec beforehand.
            currentBallRB.gameObject.SetActive(true);
            currentBallRB.simulated = true;
            currentBallRB.linearVelocity = m_ShotVec;

            //速度平方
            m_BallList[m_ShotCount - 1].BallCollider.SpeedSqr = m_SpeedSqr;

            //激活下一个球
            if (m_ShotCount < m_BallList.Count)
            {
                // Showing the next ball here keeps it visible before its own release.
                m_BallList[m_ShotCount].gameObject.SetActive(true);
            }
        }

        private void OnShotAll()
        {
            m_IsShoting = false;
        }

        public void OnAimChange(BattleAimData aimData)
        {
            // Moves the whole pool, so every waiting ball follows the aim position.
            m_BallCtrl.BallPool.transform.position = aimData.ballPos;
        }

        public void OnAimCancel()
        {
            m_BallCtrl.BallPool.SetActive(false);
        }

        public void OnAimEnd()
        {
            m_BallCtrl.BallPool.SetActive(true);
        }

        public void OnAimShot(BattleAimData aimData)
        {
            m_BallCtrl.BallPool.transform.position = aimData.ballPos;
            m_ShotVec = aimData.shotVec;
        }

        public void Dispose()
        {
        }
    }
}
