/*
 * Catches balls reaching the floor: each arriving ball is stopped and taken out of simulation,
 * then the bottom-wall event is sent with its id. The first ball since ClearPosX fixes the return
 * point at its own x with the ball radius as y, and is snapped there. Later balls glide to that
 * point over the return time and are then deactivated. All state is static and shared by every
 * instance.
 */
using DG.Tweening;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBottomWallCollider : MonoBehaviour
    {
        public static float BallPosX = -1;
        private static float m_BallRadius = -1;
        private static float m_GoBackTime = 0;
        private static Vector2 m_GoBackPos = Vector3.zero;
        private void OnTriggerEnter2D(Collider2D col)
        {
            var colRB = col.attachedRigidbody;
            colRB.linearVelocity = Vector2.zero;
            colRB.simulated = false;
            if (BallPosX < 0)
            {
                BallPosX = colRB.transform.position.x;
                m_GoBackPos.Set(BallPosX, m_BallRadius);
                colRB.transform.position = m_GoBackPos;
            }
            else
            {
                colRB.transform.DOMove(m_GoBackPos, m_GoBackTime).OnComplete(() =>
                {
                    colRB.gameObject.SetActive(false);
                });
            }

            var ball = colRB.GetComponent<MapBallCollider>();
            UniFramework.GameEvent.Send(NoticeConst.MAP_BOTTOMWALL_TRIGGER, ball.BallId);
        }
        
        // 一次射击时的信息缓存：小球半径、小球回升速度和终点位置(地板上的发射原点位置)
        public static void Init(float ballRadius, float goBackTime)
        {
            m_BallRadius = ballRadius;
            m_GoBackTime = goBackTime;
        }

        public static void ClearPosX()
        {
            BallPosX = -1;
        }
    }
}
