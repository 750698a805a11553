/*
 * Serializable pairing of a weapon state with a Cinemachine virtual camera.
 */
using System;
using Cinemachine;

namespace GunAssembly
{
    [Serializable]
    public struct PartCamConfig
    {
        public WeaponState state;
        public CinemachineVirtualCameraBase cam;
    }
}
