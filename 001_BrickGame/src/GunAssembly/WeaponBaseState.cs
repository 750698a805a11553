/*
 * Abstract base for weapon states. Each state holds its WeaponController and a WeaponState flag
 * mask of the states it may move to. Entering a state announces that mask on the controller's
 * active-state channel. VerifyStateChange forwards a requested state to the controller only when
 * its bits overlap the mask.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GunAssembly
{
    public abstract class WeaponBaseState
    {
        protected readonly WeaponController weapon;
        protected readonly WeaponState transition;

        protected WeaponBaseState(WeaponController weapon, WeaponState transition)
        {
            this.weapon = weapon;
            this.transition = transition;
        }

        public abstract bool OnPartSelected(WeaponPart part);
        public virtual void ShellEject() { }
        public virtual void Tick() { }

        public virtual float GetAnimTime(string animName)
        {
            return 0;
        }
        
        public abstract void PlaySFX(int isAssembly);

        public virtual void EnterState()
        {
            weapon.ActiveStateChannel.RaiseEvent(transition);
        }

        public virtual void ExitState()
        {
        }

        public virtual void Destroy()
        {
            ExitState();
        }

        public virtual void VerifyStateChange(WeaponState newState)
        {
            // Bitwise overlap test: a mask of 0b0110 accepts state 0b0100 but ignores state
            // 0b0001.
            if ((transition & newState) != 0)
            {
                weapon.SwitchState(newState);
            }
        }

        protected virtual void SwitchSceneState(WeaponState newState)
        {
            weapon.SceneWeaponStateChange.RaiseEvent(newState);    
        }
    }
}
