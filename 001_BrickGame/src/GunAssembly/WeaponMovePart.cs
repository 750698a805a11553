/*
 * Serializable object with its transform data, while the original transform stays hidden from the
 * Inspector.
 */
using System;
using UnityEngine;

namespace GunAssembly
{
    [Serializable]
    public struct WeaponMovePart
    {
        public GameObject obj;
        public TransformData trans;
        [HideInInspector]public TransformData originalTrans;
    }
}
