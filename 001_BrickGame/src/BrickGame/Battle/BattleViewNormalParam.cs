/*
 * Full slide time of the ball-running panel; shorter moves get a proportional share of it.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public class BattleViewNormalParam : MonoBehaviour
    {
        public float panelAniTime = 0.2f;
    }
}
