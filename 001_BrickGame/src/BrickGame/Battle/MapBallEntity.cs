/*
 * Plain holders linking a ball's collider, rigid body and game object.
 */
using UnityEngine;


namespace BrickGame.Battle
{
    public class MapBallDeathCycleItem
    {
        public int NoHurtStartHit; //没有受到伤害的起始碰撞次数
        public int NoHurtStartHurt; //没有受到伤害的起始碰撞伤害次数
        public MapBallCollider BallCollider;
        public Rigidbody2D RB;
        public bool Enable;

        /// <summary>
        /// Resets both counts to 0, takes the Rigidbody2D from the collider's object and marks the
        /// entry enabled.
        /// </summary>
        public void Init(MapBallCollider collider)
        {
            NoHurtStartHit = 0;
            NoHurtStartHurt = 0;
            BallCollider = collider;
            RB = collider.GetComponent<Rigidbody2D>();
            Enable = true;
        }
    }
    
    public class MapBallEntity
    {
        public Rigidbody2D RB;
        public MapBallCollider BallCollider;
        public GameObject gameObject;
        
    }
}
