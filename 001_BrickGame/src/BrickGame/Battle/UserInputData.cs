/*
 * Bundles a drag phase, its touch data and a world position.
 */
using UnityEngine;

namespace BrickGame.Battle
{
    public struct UserInputData
    {
        public DragType DragType;
        public UserTouchData DragEventData;
        public Vector3 worldPosition;
    }
}
