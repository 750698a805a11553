/*
 * Drives a spent-case rigidbody and its visual effects. ShellEject releases the case with random
 * speed and spin and plays every VisualEffect, and RBReset freezes it back at the pose recorded in
 * Start. A weapon-state channel shows the fire shell objects only while the state has the Fire
 * flag.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace GunAssembly
{
    public class WeaponCaseEject : MonoBehaviour
    {
        [SerializeField] private GameObject _case;

        [SerializeField] private Vector2 randomYOffset;
        [SerializeField] private Vector2 randomXOffset;

        [SerializeField] private VisualEffect[] _effects;

        [SerializeField] private WeaponStateDataEventChannelSO _onWeaponStateChange;

        [SerializeField] private GameObject[] _fireShells;

        private Rigidbody _rb;

        private Vector3 _originalPos;

        private Quaternion _originalRot;

        private void OnEnable()
        {
            _onWeaponStateChange.OnEventRaised += StateChanged;
        }

        private void OnDisable()
        {
            _onWeaponStateChange.OnEventRaised -= StateChanged;
        }

        private void StateChanged(WeaponState newState)
        {
            foreach (var shell in _fireShells)
            {
                shell.SetActive(newState.HasFlag(WeaponState.Fire));
            }
        }

        private void Start()
        {
            _rb = _case.GetComponent<Rigidbody>();
            _originalPos = _case.transform.localPosition;
            // Position is stored in local space but rotation in world space, and RBReset restores
            // them the same way.
            _originalRot = _case.transform.rotation;
        }

        public void ShellEject()
        {
            // Turning off kinematic hands the case to physics. This needs Start to have set _rb.
            _rb.isKinematic = false;

            // randomYOffset bounds the Y speed and randomXOffset the Z speed, each drawn between
            // the vector's x and y. X speed stays zero.
            _rb.linearVelocity = new Vector3(0,
                Random.Range(randomYOffset.x, randomYOffset.y),
                Random.Range(randomXOffset.x, randomXOffset.y));

            // A fixed spin of 10 radians per second on each axis.
            _rb.angularVelocity = new Vector3(10, 10, 10);

            foreach (var effect in _effects)
            {
                effect.Play();
            }
        }

        public void RBReset()
        {
            _rb.isKinematic = true;
            _case.transform.localPosition = _originalPos;
            _case.transform.rotation = _originalRot;
        }
    }
}
