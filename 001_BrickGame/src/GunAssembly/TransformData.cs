/*
 * A serializable snapshot of a transform's world position and world Euler rotation, taken in the
 * constructor.
 */
using UnityEngine;

namespace GunAssembly
{
    [System.Serializable]
    public struct TransformData
    {
        public Vector3 pos;
        public Vector3 rot;

        public TransformData(Transform transform)
        {
            pos = transform.position;
            rot = transform.eulerAngles;
        }
    }
}
