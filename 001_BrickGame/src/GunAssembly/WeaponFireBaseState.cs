/*
 * Shared firing behaviour for weapon states. Entering subscribes to the fire and ammo-change
 * events, switches to the fire or inspect camera and resets ammo; exiting unsubscribes and returns
 * to the root camera. Fire requests pass through CheckFire, which drops them during a reload or
 * with an empty reserve, runs a pending reload instead, and otherwise hands off to the subclass's
 * OnFire. The shot itself happens in PlaySFX, which spends a round, raycasts a randomly spread
 * direction and plays hit and muzzle effects. The reload flag that PlaySFX raises on an empty
 * magazine is consumed by whichever of CheckFire or PlaySFX runs next.
 */
using RootScene;
using UnityEngine;

namespace GunAssembly
{
    public abstract class WeaponFireBaseState : WeaponBaseState
    {
        protected WeaponEffects WeaponFX;
        protected bool IsInspect;
        /// <summary>
        /// Raised when the magazine reaches zero and cleared by the next CheckFire or PlaySFX call,
        /// which starts Reload instead of firing.
        /// </summary>
        private bool _shouldReload;

        protected WeaponFireBaseState(WeaponController weapon, WeaponState transition, bool inspect) : base(weapon,
            transition)
        {
            WeaponFX = weapon.GetComponent<WeaponEffects>();
            IsInspect = inspect;
            // This subscription is made at construction rather than in EnterState, so ExitState
            // does not remove it and it stays in place across state changes.
            weapon.ShowBulletEvent += ShowBullet;
        }

        protected void CheckFire(bool shouldFire)
        {
            if (weapon.IsReloading)
                return;

            // Only a fire request (true) is dropped on an empty reserve; a false request still
            // reaches the reload check and OnFire, so subclasses also receive release events.
            if (shouldFire && weapon.CurrentAmmo <= 0)
                return;

            // A pending reload takes priority, so this request starts the reload coroutine and is
            // consumed without firing.
            if (_shouldReload)
            {
                weapon.StartCoroutine(Reload());
                _shouldReload = false;
                return;
            }

            OnFire(shouldFire);
        }

        protected abstract void OnFire(bool shouldFire);

        public override void EnterState()
        {
            weapon.Animator.enabled = true;
            weapon.WeaponFire.OnEventRaised += CheckFire;
            weapon.OnAmmoChange.OnEventRaised += RedistributeAmmo;
            // Inspect mode uses the first camera config of the root state; otherwise the weapon's
            // own fire camera is used.
            weapon.SwitchCam.RaiseEvent(IsInspect ? weapon.rootState.camConfigs[0].cam : weapon.FireCam);

            weapon.StartCoroutine(AwaitCamSwitch());


            foreach (var bullet in weapon.BulletsInMag)
                bullet.SetActive(true);

            Debug.Log("Call Switch Cam: " + Time.frameCount);

            // A reload left in progress is restarted here, so the coroutine is what eventually
            // clears IsReloading again.
            if (weapon.IsReloading)
            {
                weapon.StartCoroutine(Reload());
            }
            // Resets the reserve to 100 on every entry; with a magazine size of 30, the magazine
            // then holds 30.
            RedistributeAmmo(100);
        }

        public override void Tick()
        {
        }

        private void RedistributeAmmo(int ammo)
        {
            weapon.CurrentAmmo = ammo;
            // The magazine is filled to its capacity or to the remaining reserve, whichever is
            // smaller; a reserve of 12 with capacity 30 gives 12.
            weapon.AmmoInMag = Mathf.Min(weapon.CurrentAmmo, weapon.MagazineAmmoCount);
            UpdateAmmoUI();
        }

        private System.Collections.IEnumerator AwaitCamSwitch()
        {
            //Extremely arbitrary waiting for the camera offset to take full effect
            for (int i = 0; i < 3; i++)
                yield return null;

            UpdateCrossHair();
        }

        private void ShowBullet()
        {
            foreach (var bullet in weapon.BulletsInMag)
                bullet.SetActive(true);
        }


        public override void PlaySFX(int isAssembly)
        {
            if (_shouldReload)
            {
                weapon.StartCoroutine(Reload());
                _shouldReload = false;
                return;
            }

            // Magazine and reserve drop together, so CurrentAmmo counts every round, including
            // those already in the magazine.
            weapon.AmmoInMag--;
            weapon.CurrentAmmo--;
            // An empty magazine does not reload at once; the flag makes the next fire attempt
            // start the reload instead.
            if (weapon.AmmoInMag <= 0)
                _shouldReload = true;

            AudioSource.PlayClipAtPoint(weapon.fireSFX, weapon.transform.position);
            UpdateAmmoUI();

            // X and Y are random offsets within plus or minus BulletSpread, and Z is fixed at 1,
            // giving a forward-leaning local direction.
            var spreadPoint =
                new Vector3(Random.Range(weapon.BulletSpread, -weapon.BulletSpread),
                    Random.Range(weapon.BulletSpread, -weapon.BulletSpread), 1f);
            // The local direction is rotated first by the effects' bullet-direction offset and
            // then by the parent's rotation. The result is a world-space direction shared by the
            // raycast and the muzzle effect.
            spreadPoint = weapon.transform.parent.rotation * Quaternion.Euler(WeaponFX.BulletDirection) * spreadPoint;
            Debug.Log(spreadPoint);
            Debug.Log(weapon.BulletSpawn.rotation.eulerAngles);

            if (WeaponRayCast(spreadPoint, out var hit))
            {
                Debug.Log("raycast hit");
                WeaponFX.Hit(hit);
                // Only colliders that carry a WeaponTarget report a hit; other surfaces still get
                // the impact effect above.
                if (hit.transform.TryGetComponent(out WeaponTarget target))
                {
                    var hitData = target.Hit();
                    hitData.hitPosition = hit.point;
                }
            }

            WeaponFX.Fire(spreadPoint);
        }

        /// <summary>
        /// The magazine is refilled first, then the coroutine stops if the reserve is empty,
        /// leaving IsReloading untouched. Otherwise it hides the magazine bullets and waits for the
        /// running animation. It then plays Reload and waits for that before clearing the flag.
        /// </summary>
        protected virtual System.Collections.IEnumerator Reload()
        {
            weapon.AmmoInMag = Mathf.Min(weapon.CurrentAmmo, weapon.MagazineAmmoCount);

            if (weapon.CurrentAmmo <= 0)
                yield break;

            weapon.IsReloading = true;
            foreach (var bullet in weapon.BulletsInMag)
                bullet.SetActive(false);

            // Waits for the current animation, such as the last Fire, so that the Reload crossfade
            // starts only after it.
            while (!weapon.AnimatorIsDone())
                yield return null;

            weapon.Animator.CrossFade("Reload", 0f);

            if (weapon.reloadSFX)
                AudioSource.PlayClipAtPoint(weapon.reloadSFX, weapon.transform.position);

            // The one-frame gap gives the animator a frame to enter Reload before AnimatorIsDone
            // is polled again.
            yield return null;

            while (!weapon.AnimatorIsDone())
                yield return null;

            UpdateAmmoUI();
            weapon.IsReloading = false;
        }

        private void UpdateAmmoUI()
        {
        }

        public override void ExitState()
        {
            Debug.Log("Exit State");
            weapon.WeaponFire.OnEventRaised -= CheckFire;
            weapon.OnAmmoChange.OnEventRaised -= RedistributeAmmo;
            // Always returns to the root state's camera, whichever of the fire or inspect cameras
            // was in use.
            weapon.SwitchCam.RaiseEvent(weapon.rootState.cam);
        }

        private bool WeaponRayCast(Vector3 direction, out RaycastHit hit)
        {
            // Casts from the bullet spawn point up to 50 units; anything farther away counts as a
            // miss.
            return Physics.Raycast(weapon.BulletSpawn.position, direction, out hit, 50f);
        }

        private void UpdateCrossHair()
        {
            // Vector3.forward is world forward here, not the weapon's facing, because
            // Physics.Raycast takes a world-space direction.
            if (WeaponRayCast(Vector3.forward, out var hit))
                Debug.Log("Weapon Hit point: " + hit.point);
        }
    }
}
