/*
 * Tuning for the result window's part flight: the flying and arrival sound ids, the curve shape,
 * and the wait and flight times.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame.Battle
{
    public class GunPartFlyAniParam : MonoBehaviour
    {
        public List<int> audioIds = new List<int>(2){23,25};
        
        public float biaHeight = 0.1f;
        public float percentX = 0.25f;
        public float stayTime = 1.0f;
        public float flyTime = 1.0f;
    }
}
