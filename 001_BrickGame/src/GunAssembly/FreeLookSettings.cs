/*
 * A serializable group of per-axis look sensitivities, a starting position and a touch key.
 */
using UnityEngine;

namespace GunAssembly
{
    [System.Serializable]
    public class FreeLookSettings
    {
        public float sensitivityX;
        public float sensitivityY;

        public Vector2 startingPos;

        public string touchKey;
    }
}
