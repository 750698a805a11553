/*
 * Semi-automatic firing: each part selection is a fire request, and OnFire starts the Fire
 * animation only when no shot is playing and no reload runs. _isFiring stays set until the
 * animator reports done, so a selection made during a shot is ignored.
 */
using System.Collections;
using UnityEngine;

namespace GunAssembly
{
    public class WeaponFireSemiState : WeaponFireBaseState
    {
        private bool _isFiring;

        public WeaponFireSemiState(WeaponController weapon, WeaponState transition, bool inspect) : base(weapon,
            transition, inspect)
        {
        }

        public override bool OnPartSelected(WeaponPart part)
        {
            CheckFire(true);

            return true;
        }

        protected override void OnFire(bool shouldFire)
        {
            if (!shouldFire || _isFiring || weapon.IsReloading)
                return;

            weapon.Animator.Play("Fire", -1, 0f);
            _isFiring = true;

            weapon.StartCoroutine(FireDone());
        }

        private IEnumerator FireDone()
        {
            while (!weapon.AnimatorIsDone())
                yield return null;

            _isFiring = false;
        }
    }
}
