/*
 * A block that takes damage from physics contacts, from ball contact points passed in by a
 * composite collider, and from other sources. Each path bumps the hit counters, and for
 * destructible blocks applies one point of damage per ball hit. Update turns the frame's counters
 * into animation events, and a hurt animation takes priority over the indestructible-hit one.
 * Destruction is announced through an entity event.
 */
using UnityEngine;
using UniFramework;
namespace BrickGame.Battle
{
    [RequireComponent(typeof(UnityEngine.Collider2D))]
    public class MapItemCollider : MapItem
    {
        #region unity维护接口

        void Awake()
        {
            // 获取本物体的Collider2D组件
            Collider = GetComponent<UnityEngine.Collider2D>();
            if (Collider == null)
            {
                Debug.LogError("Collider2D is required but not attached to " + gameObject.name);
                return;
            }
            else
            {
                // 添加返回待机
                this.gameObject.AddComponent<BackToIdleAuto>();
            }
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            HandleCollisionOrTriggerEnter();
        }

        private void OnTriggerEnter2D(Collider2D collider2d)
        {
            HandleCollisionOrTriggerEnter();
        }

        private void HandleCollisionOrTriggerEnter()
        {
            // Dead blocks ignore contacts. Indestructible blocks still count the hit but take no
            // damage, which drives their hit animation in Update.
            if (this.HP > 0)
            {
                ItemHitCount++;
                FrameItemHitCount++;

                if (this.CanDestroy)
                {
                    HurtItem(1, true);
                }
            }
        }


        public void CheckPoint(MapEntityCompositeCollider.CollisionData collisionData)
        {
            Vector2 enemyPos = (Vector2)transform.position;
            Vector2 ballPos = collisionData.colliderPoint;
            // The contact point must lie within the block's ItemSizeX by ItemSizeY footprint
            // around its centre, widened by 0.15 on each side; e.g. a 2x1 block at (4,3) accepts x
            // 2.85..5.15 and y 2.35..3.65.
            float xMin = enemyPos.x - ItemSizeX * 0.5f - 0.15f;
            float xMax = enemyPos.x + ItemSizeX * 0.5f + 0.15f;
            float yMin = enemyPos.y - ItemSizeY * 0.5f - 0.15f;
            float yMax = enemyPos.y + ItemSizeY * 0.5f + 0.15f;
            if (collisionData.collision == null)
            {
                return;
            }

            if (ballPos.x <= xMax && ballPos.y <= yMax && xMin <= ballPos.x && yMin <= ballPos.y)
            {
                // Collider为空表示为假砖块 不是假砖块时，做碰撞检测
                if (Collider != null && Collider.enabled && (this.HP > 0))
                {
                    ItemHitCount++;
                    FrameItemHitCount++;

                    if (this.CanDestroy)
                    {
                        HurtItem(1, true);

                        // Credits the striking ball with the hit when the other object carries a
                        // MapBallCollider.
                        var ballCollider = collisionData.collision.gameObject.GetComponent<MapBallCollider>();
                        if (ballCollider != null)
                        {
                            ballCollider.BallHurtCount++;
                        }
                    }
                }
            }
        }

        // 来自其他地方的伤害 如爆炸道具

        public override void HurtItem(int value, bool isBall)
        {
            // Ball hits counted the hit before calling this; other sources count it here. They
            // also add to the shown damage, capped at the HP left; e.g. 7 damage on 5 HP shows 5.
            if (!isBall)
            {
                ItemHitCount++;
                FrameItemHitCount++;
                this.FrameShowHurtCount += Mathf.Clamp(value, 1, this.HP);
            }

            // The totals add the raw value even when it exceeds the HP left.
            ItemHurtCount += value;

            FrameItemHurtCount += value;

            // The damage comes off the current HP, so an earlier heal is kept. With HP 5 and a
            // damage of 7, HP becomes 0.
            this.HP = Mathf.Max(0, this.HP - value);
            if (this.HP <= 0)
            {
                // Marks a kill from a non-ball source; a kill by a ball leaves the flag unchanged.
                if (!isBall && !IsKillByEffect)
                {
                    IsKillByEffect = true;
                }
            }
        }
        public void HealItem(int value)
        {
            // The shown heal adds the full value, while HP itself is clamped by the setter to
            // MaxHP.
            this.FrameShowHealCount += value;
            this.HP += value;
            if (this.HP > MaxHP)
            {
                extraHp = this.HP - MaxHP;
            }
        }

        public override void TriggerItem()
        {
            // 受到触发
        }

        private void Update()
        {
            // 如果受到了伤害（通用  系统视图层受伤（包括延迟类道具的伤害））

            // 血量
            // 受伤数字
            if (FrameItemHurtCount > 0)
            {
                // A frame with damage sends the hurt event and returns, so the indestructible-hit
                // event goes out only on frames without damage. The counters are not reset here.
                GameEvent.Send<MapItemCollider>(BattleEventAnim.RunHurtAnim, this);
                return;
            }


            // 不可消磨（打不碎）的方块
            if (!CanDestroy && this.FrameItemHitCount > 0)
            {
                // Indestructible blocks take no damage from contacts, so their hits are reported
                // here; the event repeats every frame until ClearFrame zeroes the counter.
                GameEvent.Send<MapItemCollider>(BattleEventAnim.RunNotDestroyHitAnim, this);
                return;
            }
        }

        private void OnDestroy()
        {
            // Announces this block's destruction through the entity event, with the instance as
            // payload.
            GameEvent.Send<MapItemCollider>(BattleEventEntity.s_OnItemColliderDestroy, this);
        }

        #endregion


        #region 判断 空函数

        public override bool CheckCanDestroy()
        {
            // Destructibility and HP display (CheckShowHp below) use the same DestroyType test.
            return this.DestroyType == MapConst.BlockDestroyType.CanDestroy;
        }

        public override bool CheckShowHp()
        {
            return this.DestroyType == MapConst.BlockDestroyType.CanDestroy;
        }


        #endregion

    }
}
