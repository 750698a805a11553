/*
 * Tracks a ball's collisions and keeps its speed constant. OnCollisionEnter2D counts hits, records
 * the first and last contact since the last ClearFrame, and re-reflects the ball off map items
 * using the velocity saved in FixedUpdate. Update sends a hit animation event while frame hits are
 * pending and rescales the velocity to the square root of SpeedSqr. ClearFrame resets the
 * per-frame record.
 */
using System;
using System.Linq;
using BrickGame.Battle;
using UniFramework;
using UnityEngine;

namespace BrickGame.Battle
{
    [RequireComponent(typeof(Collider2D))]
    public class MapBallCollider : MonoBehaviour
    {
        public string BallId;
        public int BallHitCount;
        /// <summary>
        /// The frame fields gather hits until ClearFrame runs. The first-hit id and contact keep
        /// the earliest hit since then.
        /// </summary>
        public int FrameBallHitCount = 0;
        public string FrameBallFirstHitId = string.Empty;
        public string FrameBallLastHitId = string.Empty;
        public int BallHurtCount;
        public ContactPoint2D FrameFirstContact;
        public ContactPoint2D FrameLastContact;
        public float SpeedSqr;

        private int m_BehitAudioId;
        private Rigidbody2D m_Body2D;
        private MapItemCollider m_CollisionItem;
        private bool m_IsSpecialPoint;
        private Vector2 m_PreFrameVelocity;

        #region MonoBehaviour

        private void Awake()
        {
        }

        private void Start()
        {
        }

        #endregion

        public void Init()
        {
            // Format "N" gives 32 hex digits without hyphens, and a new id is made on each Init.
            BallId = Guid.NewGuid().ToString("N");
            // The body is found only here, so Init must run before FixedUpdate or a collision uses
            // it.
            m_Body2D = GetComponent<Rigidbody2D>();
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            BallHitCount++;
            FrameBallHitCount++;

            m_CollisionItem = null;
            FrameBallLastHitId = BattleMapItemUtil.GetCollisionId(collision, out m_CollisionItem);
            FrameLastContact = collision.GetContact(0);
            // Only hits on a map item change the bounce; other hits keep the physics engine's
            // result.
            if (m_CollisionItem != null)
            {
                var contact = collision.contacts.First();
                ChangeBallSpeed(contact);
            }

            if (string.IsNullOrEmpty(FrameBallFirstHitId))
            {
                FrameBallFirstHitId = FrameBallLastHitId;
                FrameFirstContact = FrameLastContact;
            }

            if (m_CollisionItem != null && m_CollisionItem.CanDestroy)
            {
                BallHurtCount++;
            }

            // The audio id is 0 when the hit was not on a map item.
            m_BehitAudioId = m_CollisionItem == null ? 0 : m_CollisionItem.HitSoundId;
        }

        private void ChangeBallSpeed(ContactPoint2D contactPoint)
        {
            // Runs only when penetration is shallower than 0.014 units. Example: a previous
            // velocity of (3, -4) with normal (0.6, 0.8) snaps the normal to (0, 1), reflects to
            // (3, 4), and is rescaled to speed 5, giving (3, 4).
            if (contactPoint.separation > -0.014f)
            {
                var speed = m_PreFrameVelocity.magnitude;

                SimplifyNormal(contactPoint.normal, out var simpleNormal);
                CalculateReflect(m_PreFrameVelocity, simpleNormal, out var reflect);
                
                m_Body2D.linearVelocity = reflect.normalized * speed;
            }
        }

        /// <summary>
        /// Snaps the normal to its larger axis, so bounces off corners act as a flat wall. For
        /// (0.6, 0.8) the normal becomes (0, 1); a tie goes to the Y axis.
        /// </summary>
        private void SimplifyNormal(Vector2 normal, out Vector2 simpleNormal)
        {
            simpleNormal = (Mathf.Abs(normal.x) > Mathf.Abs(normal.y) ? new Vector2(normal.x, 0) : new Vector2(0, normal.y)).normalized;
        }
        
        /// <summary>
        /// The normal must be of unit length, so the part along it is flipped. Only the direction
        /// is used afterwards.
        /// </summary>
        private void CalculateReflect(Vector2 velocity, Vector2 normal, out Vector2 reflect)
        {
            // 反射公式
            reflect = velocity - 2 * Vector2.Dot(velocity, normal) * normal;
        }

        private void FixedUpdate()
        {
            // Saved each physics step, so a collision works from the velocity before the step in
            // which the contact happened.
            m_PreFrameVelocity = m_Body2D.linearVelocity;
        }
        
        private void Update()
        {
            // Sent on every Update while FrameBallHitCount is above 0, so it repeats until
            // ClearFrame is called.
            if (FrameBallHitCount > 0)
            {
                GameEvent.Send(BattleEventAnim.RunBallHitAnim, new BallHitAnimData()
                {
                    point = FrameFirstContact.point, 
                    firstHitId = FrameBallFirstHitId, 
                    hitAudioId = m_BehitAudioId
                });
            }

            if (m_Body2D != null && m_Body2D.simulated)
            {
                var currSpeed = m_Body2D.linearVelocity.sqrMagnitude;
                // Example: SpeedSqr 25 with velocity (6, 8) gives (3, 4). A stopped ball gets (1,
                // 1) normalized times 5, about (3.54, 3.54). Differences within 0.01 are left
                // alone.
                if (Math.Abs(currSpeed - SpeedSqr) > 0.01f)
                {
                    var newVelocity = currSpeed > 0 ? m_Body2D.linearVelocity.normalized * Mathf.Pow(SpeedSqr, 0.5f) : Vector2.one.normalized * Mathf.Pow(SpeedSqr, 0.5f);
                    m_Body2D.linearVelocity = newVelocity;
                }
            }
        }

        public void ClearFrame()
        {
            FrameBallHitCount = 0;
            FrameBallFirstHitId = string.Empty;
            FrameBallLastHitId = string.Empty;
            FrameFirstContact = new ContactPoint2D();
            FrameLastContact = new ContactPoint2D();
        }
    }
}
