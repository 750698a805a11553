using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Shot effects on the weapon: the muzzle flash when it fires and an impact where a shot hits.
    /// </summary>
    public class WeaponEffects : MonoBehaviour
    {
        /// <summary>
        /// Euler angles from the weapon's parent to the barrel; shots are aimed through it.
        /// </summary>
        [SerializeField] private Vector3 _bulletDirection;
        [SerializeField] private ParticleSystem[] _muzzleEffects;
        /// <summary>
        /// One impact effect, moved to each hit and played again.
        /// </summary>
        [SerializeField] private ParticleSystem _hitEffect;

        public Vector3 BulletDirection => _bulletDirection;

        /// <summary>
        /// Turns the muzzle effects along the shot's world direction and plays them.
        /// </summary>
        public void Fire(Vector3 direction)
        {
            foreach (var effect in _muzzleEffects)
            {
                effect.transform.rotation = Quaternion.LookRotation(direction);
                effect.Play();
            }
        }

        /// <summary>
        /// Plays the impact at the hit point, facing out of the surface.
        /// </summary>
        public void Hit(RaycastHit hit)
        {
            if (_hitEffect == null) return;
            _hitEffect.transform.position = hit.point;
            _hitEffect.transform.rotation = Quaternion.LookRotation(hit.normal);
            _hitEffect.Play();
        }
    }
}
