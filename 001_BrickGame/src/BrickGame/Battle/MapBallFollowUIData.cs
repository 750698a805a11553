/*
 * A world position with num and numAdd counts for ball-follow UI.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public struct MapBallFollowUIData
    {
        public Vector3 pos;
        public int num;
        public int numAdd;
    }
}
