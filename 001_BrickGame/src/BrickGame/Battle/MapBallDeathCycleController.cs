/*
 * Detects balls caught in an endless bounce loop and nudges their direction. RefreshBallList
 * rebuilds the per-ball tracking list from the colliders under the ball pool and zeroes all hit
 * and hurt counters. While SetUpdateEnable(true) is in force, Update compares each ball's current
 * hit and hurt counts with a saved baseline. After enough hits with no new hurt, and with a
 * velocity close to an axis, DoOffset rotates the velocity a fixed angle away from that axis. The
 * thresholds come from the default config in OnInit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrickGame.Battle
{
    public class MapBallDeathCycleController : BattleMapController
    {
        /// <summary>
        /// Number of hits without any new hurt needed before a ball counts as looping.
        /// </summary>
        private int m_DeathCycleCount;
        /// <summary>
        /// Largest angle, in degrees, between the velocity and its nearest axis that still triggers
        /// a nudge.
        /// </summary>
        private float m_DeathCycleDegree;
        /// <summary>
        /// Rotation applied by DoOffset, in degrees; its sign is chosen per ball.
        /// </summary>
        private float m_DeathCycleOffsetDegree;
        private List<MapBallDeathCycleItem> m_ItemList;
        private bool m_IsUpdate;
        /// <summary>
        /// Nearest axis direction of the velocity being tested in Update.
        /// </summary>
        private Vector2 m_TestVect;

        protected override void OnInit()
        {
            int deathCycleCount = DefaultConfigHelper.GetDeathCycleCount();
            float deathCycleDegree = DefaultConfigHelper.GetDeathCycleDegree();
            float deathCycleOffsetDegree = DefaultConfigHelper.GetDeathCycleOffsetDegree();
            Init(deathCycleCount, deathCycleDegree, deathCycleOffsetDegree);
        }

        public void Init(int deathCycleCount, float deathCycleDegree, float deathCycleOffsetDegree)
        {
            m_DeathCycleCount = deathCycleCount;
            m_DeathCycleDegree = deathCycleDegree;
            m_DeathCycleOffsetDegree = deathCycleOffsetDegree;
            m_ItemList = new List<MapBallDeathCycleItem>(100);
        }

        public void SetUpdateEnable(bool enable)
        {
            m_IsUpdate = enable;
        }

        public void RefreshBallList()
        {
            // Zeroing both the collider counters and the saved baselines keeps the differences in
            // Update at zero, so every ball starts a fresh count.
            foreach (var item in m_ItemList)
            {
                item.BallCollider.BallHurtCount = 0;
                item.NoHurtStartHurt = 0;
                item.BallCollider.BallHitCount = 0;
                item.NoHurtStartHit = 0;
            }

            var ballPool = m_Battle.BattleScene.GetController<MapBallItemController>().BallPool;
            // The rebuild is skipped when the tracked count already matches either the number of
            // pool children or the number of colliders, including inactive ones.
            if (ballPool.transform.childCount == m_ItemList.Count)
            {
                return;
            }

            var colliderArray = ballPool.GetComponentsInChildren<MapBallCollider>(true);
            if (colliderArray.Length == m_ItemList.Count){
                return;
            }
            
            if (colliderArray.Length > m_ItemList.Capacity)
            {
                m_ItemList.Capacity = colliderArray.Length;
            }

            foreach (var item in m_ItemList)
            {
                item.Enable = false;
            }

            var tempList = m_ItemList;
            m_ItemList.Clear();
            foreach (var ballCollider in colliderArray)
            {
                var item = tempList.FirstOrDefault((k) => k.BallCollider.BallId == ballCollider.BallId);
                if (item == null)
                {
                    item = new MapBallDeathCycleItem();
                    item.Init(ballCollider);
                }

                m_ItemList.Add(item);
            }
        }

        private void Update()
        {
            if (!m_IsUpdate)
            {
                return;
            }

            foreach (var item in m_ItemList)
            {
                // Balls without a body, disabled items and balls whose physics is off are not
                // tracked.
                if (item.RB == null)
                {
                    continue;
                }

                if (item.Enable == false || !item.RB.simulated)
                {
                    continue;
                }

                int currentHurt = item.BallCollider.BallHurtCount;
                int currentHit = item.BallCollider.BallHitCount;
                // A ball is looping when it has taken no hurt since the baseline and made at least
                // m_DeathCycleCount hits. For example, with a count of 8, a baseline of hurt 3 and
                // hit 20, and a current hurt 3 and hit 28, the check triggers.
                if (currentHurt - item.NoHurtStartHurt <= 0
                    && currentHit - item.NoHurtStartHit >= m_DeathCycleCount)
                {
                    var velocity = item.RB.linearVelocity;
                    // Pick the dominant axis, then test how far the velocity deviates from it.
                    bool isHorizontal = Mathf.Abs(velocity.x) > Mathf.Abs(velocity.y);
                    if (isHorizontal)
                    {
                        m_TestVect = velocity.x > 0 ? Vector2.right : Vector2.left;
                    }
                    else
                    {
                        m_TestVect = velocity.y > 0 ? Vector2.up : Vector2.down;
                    }

                    // For example, velocity (10, 0.5) is horizontal and about 2.9 degrees from
                    // right, so with a limit of 5 it is nudged.
                    if (Vector2.Angle(velocity, m_TestVect) <= m_DeathCycleDegree)
                    {
                        DoOffset(item.RB, isHorizontal);
                    }

                    // The baseline resets whether or not a nudge happened, so the next check needs
                    // another full run of hits.
                    item.NoHurtStartHurt = currentHurt;
                    item.NoHurtStartHit = currentHit;
                }
                else if (currentHurt - item.NoHurtStartHurt > 0)
                {
                    // Any new hurt resets the baseline, which restarts the count of hits without
                    // hurt.
                    item.NoHurtStartHurt = currentHurt;
                    item.NoHurtStartHit = currentHit;
                }
            }
        }

        /// <summary>
        /// The sign is set so the rotation (counterclockwise for positive angles about the z axis)
        /// turns the velocity further from the dominant axis. For a horizontal (10, 0.5) and an
        /// offset of 10, the angle stays +10 and the direction moves from about 2.9 to 12.9
        /// degrees, while (10, -0.5) gets -10. A velocity exactly on the axis keeps the positive
        /// angle.
        /// </summary>
        private void DoOffset(Rigidbody2D ballRB, bool isHorizontal)
        {
            float fixDegree = m_DeathCycleOffsetDegree;

            var velocity = ballRB.linearVelocity;
            if (isHorizontal)
            {
                if ((velocity.y < 0 && velocity.x > 0) || (velocity.y > 0 && velocity.x < 0))
                {
                    fixDegree *= -1;
                }
            }
            else
            {
                if ((velocity.y > 0 && velocity.x > 0) || (velocity.y < 0 && velocity.x < 0))
                {
                    fixDegree *= -1;
                }
            }

            ballRB.linearVelocity = Quaternion.AngleAxis(fixDegree, Vector3.forward) * ballRB.linearVelocity;
        }
    }
}
