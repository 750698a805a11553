/*
 * A collider target and a position used for fitting the frame.
 */
using UnityEngine;

namespace GunAssembly
{
    public struct CameraSettings
    {
        public Collider fitFrameTarget;
        public Vector3 fitFramePos;
    }
}
