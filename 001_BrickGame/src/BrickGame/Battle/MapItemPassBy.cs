/*
 * A block that balls pass through. Awake forces its collider into trigger mode, and each ball
 * entering counts as a hit and a trigger and is recorded in colObject. Any damage kills it
 * outright, and its destruction sends the destroy animation event. It never shows HP.
 */
using System.Collections.Generic;
using UnityEngine;
using UniFramework;

namespace BrickGame.Battle
{
    // 在Unity中，`Collider2D` 组件的 `isTrigger` 属性决定了它的碰撞体是否作为触发器。 做标记用

    // 当 `Collider2D` 的 `isTrigger` 属性设置为 `false` 时，碰撞体表现为实体碰撞。这意味着：

    // 1. **实体碰撞**：当两个或多个有`Collider2D`组件且`isTrigger`属性为`false`的对象碰撞时，会发生物理上的碰撞响应。
    // 2. **物理交互**：它们会相互推动，遵循物理引擎中的碰撞和反弹规则（使用`OnCollisionEnter2D`, `OnCollisionStay2D`, 和`OnCollisionExit2D`回调方法）。
    // 3. **使用场景**：通常用于需要物理碰撞效果的对象，如游戏中的角色、障碍物等。

    // 反之，当设置为 `true` 时：

    // 1. **触发器**：碰撞体变为触发器，它们不会产生物理上的碰撞响应，但会触发事件回调（使用`OnTriggerEnter2D`, `OnTriggerStay2D`, 和`OnTriggerExit2D`回调方法）。




    [RequireComponent(typeof(Collider2D))]
    public class MapItemPassBy : MapItem      // 带碰撞体
    {
        //  将脚本挂载到墙体上
        public List<MapBallCollider> colObject = new List<MapBallCollider>();
        private void Awake()
        {
            // 获取本物体的Collider2D组件
            this.Collider = GetComponent<Collider2D>();

            this.gameObject.AddComponent<BackToIdleAuto>();

            // In trigger mode balls get OnTriggerEnter2D callbacks instead of bouncing off.
            this.Collider.isTrigger = true;
        }

        // 球碰到物体以后触发方法
        // 需要手动调用idle 会受到异常干扰
        private void OnTriggerEnter2D(Collider2D col)
        {
            // 增加命中次数和帧级别命中次数
            ItemHitCount++;
            FrameItemHitCount++;

            // 触发物体（如果需要）
            TriggerItem();

            // 尝试获取MapBallCollider组件并添加到碰撞对象列表中
            MapBallCollider mapBallCollider = col.GetComponent<MapBallCollider>();

            // One entry per enter event, so a ball that enters twice is listed twice.
            colObject.Add(mapBallCollider);
        }


        public override void TriggerItem()
        {
            // A trigger adds one to the frame damage counter although HP is untouched.
            FrameItemHurtCount++;
            hasBeTrigger = true;
        }

        public override void HurtItem(int value, bool isBall)
        {
            // value and isBall are ignored: any damage sets HP to 0 and marks the kill as by
            // effect.
            HP = 0;
            IsKillByEffect = true;
        }

        private void OnDestroy()
        {
            GameEvent.Send<MapItemPassBy>(BattleEventAnim.RunDestroyAnim, this);
        }

        public override bool CheckCanDestroy()
        {
            return this.DestroyType == MapConst.BlockDestroyType.CanDestroy;
        }

        public override bool CheckShowHp()
        {
            return false;
        }

    }


}
