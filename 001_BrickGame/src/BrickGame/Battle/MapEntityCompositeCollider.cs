/*
 * Forwards the composite collider's contacts: on collision enter and on every stay frame, each
 * contact point is wrapped with its collision in a new CollisionData and broadcast as CheckPoint
 * to this object and all its children. Exit does nothing.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    /// 此脚本挂载在合成碰撞体上
    /// </summary>
    [RequireComponent(typeof(CompositeCollider2D))]
    public class MapEntityCompositeCollider : MonoBehaviour
    {
        private CompositeCollider2D m_Collider;

        private void Awake()
        {
            m_Collider = GetComponent<CompositeCollider2D>();
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            foreach (var contactPoint in collision.contacts)
            {
                var data = new CollisionData();
                data.colliderPoint = contactPoint.point;
                data.collision = collision;
                // A fresh object per contact, so a receiver may keep it; with default options
                // Unity logs an error when nothing in the hierarchy handles CheckPoint.
                m_Collider.BroadcastMessage("CheckPoint", data);
            }
        }

        private void OnCollisionStay2D(Collision2D collision)
        {
            foreach (var contactPoint in collision.contacts)
            {
                var data = new CollisionData();
                data.colliderPoint = contactPoint.point;
                data.collision = collision;
                m_Collider.BroadcastMessage("CheckPoint", data);
            }
        }

        private void OnCollisionExit2D(Collision2D collision)
        {
        }

        private float CalFloat(float originalNum)
        {
            return (int)(originalNum * 10) * 0.1f;
        }

        public class CollisionData
        {
            public Vector2 colliderPoint;
            public Collision2D collision;
        }
    }
}
