/*
 * Bridges scene event channels and the weapon. It spawns weapon prefabs under a fixed parent and
 * relays scene state requests to the switch-state channel, filtered against an allowed list.
 * Subscribing in OnEnable and unsubscribing in OnDisable means a disabled controller neither
 * spawns nor relays.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace GunAssembly
{
    public class WeaponSceneFireController : MonoBehaviour
    {
        [SerializeField] private Transform _gunSpawn;
        [SerializeField] private WeaponState[] _weaponStates;
        [SerializeField] private WeaponStateDataEventChannelSO _switchStateSO;
        [SerializeField] private WeaponStateDataEventChannelSO _sceneSwitchStateSo;
        [SerializeField] private SpawnWeaponDataEventChannelSO _spawnWeaponSO;

        private void OnEnable()
        {
            _spawnWeaponSO.OnEventRaised += SpawnWeapon;
            _sceneSwitchStateSo.OnEventRaised += SwitchState;
        }

        private void OnDisable()
        {
            _spawnWeaponSO.OnEventRaised -= SpawnWeapon;
            _sceneSwitchStateSo.OnEventRaised -= SwitchState;
        }

        private void SpawnWeapon(GameObject gunPrefab, WeaponState state, float offset, int size)
        {
            var weaponInstance = Instantiate(gunPrefab, _gunSpawn.gameObject.transform);
            // Requires the prefab root to have at least two children, with the WeaponController on
            // the child at index 1.
            var child = weaponInstance.transform.GetChild(1).gameObject;
            // The offset raises the new instance along world up by that many units.
            weaponInstance.transform.position += Vector3.up * offset;
            child.GetComponent<WeaponController>().SwitchState(state);
        }

        private void SwitchState(WeaponState state)
        {
            // Requests for states that are not in the serialized list are dropped silently.
            if (!_weaponStates.Contains(state))
            {
                return;
            }
            
            _switchStateSO.RaiseEvent(state);
        }
    }
}
