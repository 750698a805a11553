/*
 * Turns drag input into a shot direction and broadcasts it. OnDragStart opens the bottom UI mask
 * and resets the aim. Each OnDrag either cancels the aim, when the finger is at world y <= 0, or
 * builds a vector from the aim start point to the finger, clamps it to a minimum elevation and
 * stores it with the ball position. OnDragEnd replays the last point and reports the result.
 * Leaving WaitForShot sends the stored ball position and vector as the shot. The aim line
 * controller is fetched when Prepare exits, so that step must come before any drag.
 */
using UnityEngine;
using UniFramework;
using UniFramework.Utils;

namespace BrickGame.Battle
{
    public class MapAimLogic : IBattleLogic
    {
        private BattleBase m_Battle;
        private MapAimLineCtrl m_AimLineCtrl;
        /// <summary>
        /// Set when the latest drag point fell in the invalid area (world y &lt;= 0). It is
        /// reported with ON_AIM_RESULT when the drag ends.
        /// </summary>
        private bool m_IsOverTouch;

        /// <summary>
        /// Not normalized when unclamped: its length is the drag distance from the aim start point.
        /// </summary>
        private Vector2 m_ShotVec; //射击角度
        private float m_BallRadius;
        private Vector3 m_BallPos;
        
        private MapSceneBase BattleScene => m_Battle.BattleScene;

        public void Init(BattleBase battle)
        {
            m_Battle = battle;
        }

        /// <summary>
        /// Runs on exit from Prepare. Every member that touches m_AimLineCtrl depends on this
        /// having run first.
        /// </summary>
        private void OnBattlePrepare()
        {
            m_AimLineCtrl = BattleScene.GetController<MapAimLineCtrl>();
        }

        private void SetAimDefault()
        {
            m_AimLineCtrl.SetAimDefault();
        }

        private void SetAimCancel()
        {
            m_AimLineCtrl.SetAimCancel();
            GameEvent.Send(BattleEvent.ON_AIM_CANCEL);
        }
        

        public void SetAimSmoothPos()
        {
            m_AimLineCtrl.SetAimSmoothPos();
        }

        public void SetAimPos(Vector3 pos)
        {
            m_AimLineCtrl.SetBallPosX(pos.x);
        }

        public void OnBattleStatusChange(MapConst.MapStatus status)
        {
            if(status == MapConst.MapStatus.WaitForShot)
                m_AimLineCtrl.RefreshBallCountUI();
        }

        public void OnBattleStatusExit(MapConst.MapStatus status)
        {
            switch (status)
            {
                case MapConst.MapStatus.Prepare:
                    OnBattlePrepare();
                    break;
                case MapConst.MapStatus.BattleStart:
                    // The ball radius is read once, when BattleStart exits, and handed to the aim
                    // line for its drawing.
                    m_BallRadius = BattleScene.GetController<MapBallItemController>().BallRadius;
                    m_AimLineCtrl.SetBallRadius(m_BallRadius);
                    break;
                case MapConst.MapStatus.WaitForShot:
                    m_AimLineCtrl.CloseBallFollowUI();
                    // The shot uses the ball position and vector stored by the most recent OnDrag,
                    // not a fresh reading.
                    GameEvent.Send(BattleEventAim.ON_AIM_SHOT, new BattleAimData()
                    {
                        ballPos = m_BallPos,
                        shotVec = m_ShotVec
                    });
                    break;
                default:
                    break;
            }
        }

        public void OnDragStart(UserInputData eventData)
        {
            m_IsOverTouch = false;
            GameEvent.Send(NoticeConst.OPEN_BOTTOM_UI_MASK, true);
            SetAimDefault();
        }

        public void OnDrag(UserInputData eventData)
        {
            //瞄准有效的触摸区域
            if (eventData.worldPosition.y <= 0)
            {
                // The stored shot vector is left unchanged here, so a later valid drag or
                // ON_AIM_SHOT still sees the last valid aim.
                m_IsOverTouch = true;
                SetAimCancel();
                return;
            }

            m_IsOverTouch = false;
            var tb = m_AimLineCtrl.AimLine.AimStartTB;

            Vector3 aimStartPos = tb.AimRo.transform.position;
            // Example: aim start (0,0) and touch (3,1) give (3,1). Because x > 0 the reference
            // axis is right, and Vector2.Angle gives about 18.4 degrees.
            Vector2 aimEndPos = new Vector2(eventData.worldPosition.x - aimStartPos.x, eventData.worldPosition.y - aimStartPos.y);
            // When x is exactly 0 the left axis is used, so the angle is 90.
            var aimNormal = aimEndPos.x > 0 ? Vector2.right : Vector2.left;
            float angle = Vector2.Angle(aimEndPos, aimNormal);

            //限制角度
            float limitAngle = DefaultConfigHelper.GetAimAngleLimit();
            // Vector2.Angle is unsigned (0 to 180), so a drag pointing below the aim start is
            // caught by the y check instead. If the limit were 20, the 18.4-degree example above
            // would be replaced by the rotated axis vector.
            if (angle < limitAngle || aimEndPos.y < 0)
            {
                //当夹角小于限制角度，选择最接近限制角度的向量
                if (aimEndPos.x > 0)
                {
                    aimEndPos = VectorUtils.RotateBy(Vector2.right, limitAngle); //向上旋转至限制角度
                }
                else
                {
                    aimEndPos = VectorUtils.RotateBy(Vector2.left, -limitAngle); //向上旋转至限制角度
                }
            }

            m_BallPos = tb.AimRoBallPos.transform.position;
            // The previous vector is passed to ShowArrow together with the new one.
            var preVec = m_ShotVec;
            m_ShotVec = aimEndPos;
            m_AimLineCtrl.ShowArrow(m_ShotVec, preVec);
            
            GameEvent.Send(BattleEventAim.ON_AIM_CHANGE, new BattleAimData()
            {
                ballPos = m_BallPos,
                shotVec = m_ShotVec
            });
        }

        public void OnDragEnd(UserInputData eventData)
        {
            // Replays the release point so the stored vector and m_IsOverTouch match where the
            // finger left the screen.
            OnDrag(eventData);
            m_AimLineCtrl.OnDragEnd(eventData);
            GameEvent.Send(NoticeConst.OPEN_BOTTOM_UI_MASK, false);
            // Sending true tells listeners the aim was cancelled rather than released at a valid
            // point.
            GameEvent.Send(BattleEvent.ON_AIM_RESULT, m_IsOverTouch);
        }

        public void Dispose()
        {
        }
    }
}
