/*
 * Idle weapon state that ignores part selection and plays no sound. On entry it switches to the
 * first configured camera and wraps that camera in a free-look controller, which it disposes on
 * exit.
 */
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace GunAssembly
{
    public class WeaponDefaultState : WeaponBaseState
    {
        private WeaponFreeCam _freeCam;
        
        public WeaponDefaultState(WeaponController weapon, WeaponState transition) : base(weapon, transition)
        {
        }

        public override bool OnPartSelected(WeaponPart part)
        {
            return false;
        }
        
        public override void PlaySFX(int isAssembly)
        {
        }
        
        public override void EnterState()
        {
            weapon.SwitchCam.RaiseEvent(weapon.rootState.camConfigs[0].cam);
            // The cast requires camera 0 to be a CinemachineVirtualCamera.
            _freeCam = new WeaponFreeCam(weapon.FreeLookSettings, 
                (CinemachineVirtualCamera)weapon.rootState.camConfigs[0].cam);
        }

        public override void ExitState()
        {
            // Requires EnterState to have run first, because _freeCam is only created there.
            _freeCam.Dispose();
            _freeCam = null;
        }
    }
}
