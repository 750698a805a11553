/*
 * Order, color, text font size and hit position for one target hit.
 */
using UnityEngine;

namespace GunAssembly
{
    public struct TargetHitData
    {
        public int targetOrder;
        public Color targetColor;
        public int targetTextFontSize;
        public Vector3 hitPosition;
    }
}
