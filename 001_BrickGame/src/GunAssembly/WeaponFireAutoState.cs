using System.Collections;

namespace GunAssembly
{
    /// <summary>
    /// Automatic: a selection starts firing, one shot each time the fire animation ends, until the
    /// next selection, a reload or an empty reserve stops it.
    /// </summary>
    public class WeaponFireAutoState : WeaponFireBaseState
    {
        private bool _isFiring;

        public WeaponFireAutoState(WeaponController weapon, WeaponState transition) : base(weapon, transition, false)
        {
        }

        public override bool OnPartSelected(WeaponPart part)
        {
            CheckFire(!_isFiring);

            return true;
        }

        protected override void OnFire(bool shouldFire)
        {
            if (shouldFire == _isFiring)
                return;

            _isFiring = shouldFire;
            if (shouldFire)
                weapon.StartCoroutine(FireLoop());
        }

        private IEnumerator FireLoop()
        {
            while (_isFiring && !weapon.IsReloading && weapon.CurrentAmmo > 0)
            {
                weapon.Animator.Play("Fire", -1, 0f);
                yield return null;
                while (!weapon.AnimatorIsDone())
                    yield return null;
            }

            _isFiring = false;
        }

        public override void ExitState()
        {
            _isFiring = false;
            base.ExitState();
        }
    }
}
