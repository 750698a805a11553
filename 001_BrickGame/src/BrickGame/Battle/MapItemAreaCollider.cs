/*
 * Needs a Collider2D on the same object and receives its trigger-entry callbacks, checking the
 * entering object for a MapBallCollider.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    /// <summary>
    /// 此脚本挂载在每个物体的碰撞体上
    /// </summary>
    [RequireComponent(typeof(Collider2D))]
    public class MapItemAreaCollider : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collision)
        {
            _ = collision.gameObject.GetComponent<MapBallCollider>() != null;
        }
        
        private void GetNormalAndDirection(Collider2D collider1, Collider2D collider2)
        {
        }
    }
}
