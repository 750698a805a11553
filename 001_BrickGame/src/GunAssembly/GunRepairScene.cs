/*
 * Runs the gun repair scene as a series of stages, each WeaponSceneStateSetting pairing a weapon
 * state and size with a scene object and its SceneStateController. SpawnWeapon instantiates the
 * gun, stores its size and switches both the weapon and the scene. A coroutine exits and hides the
 * current stage, then activates and enters the matching one. Only after that does it raise the new
 * state on a channel. Camera requests are handled by lifting the requested camera's priority above
 * every earlier one.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using Obfuz;
using UniFramework;
using UnityEngine;
using WeaponAssembly;

namespace GunAssembly
{
    [ObfuzIgnore]
    [GameWorld("Assets/Res/Module/GunGame/GunBG/GunSceneBG_2.prefab",
        "Assets/Res/Module/GunGame/GunBG/GunSceneBG_2_lightMapData.asset")]
    public class GunRepairScene : SceneBase
    {
        [SerializeField] private WeaponSceneStateSetting[] _sceneStateSettings;
        [SerializeField] private WeaponStateDataEventChannelSO _switchStateSO;

        [SerializeField] private SpawnWeaponDataEventChannelSO _spawnWeaponSO;
        /// <summary>
        /// Raised by the weapon and the stage controllers; the named virtual camera goes live.
        /// </summary>
        [SerializeField] private CameraDataEventChannelSO _switchCamSO;
        /// <summary>
        /// Starts at 10 and is incremented on each request, so the most recently requested camera
        /// outranks every camera set earlier here.
        /// </summary>
        private int _camPriority = 10;

        private WeaponSceneStateSetting _currentSceneStateSetting;
        private WeaponSize _weaponSize;

        private void Awake()
        {
            AssignControllers();
        }

        private void OnEnable() => _switchCamSO.OnEventRaised += SwitchCam;

        private void OnDisable() => _switchCamSO.OnEventRaised -= SwitchCam;

        private void SwitchCam(Cinemachine.CinemachineVirtualCameraBase cam, CameraSettings? settings)
        {
            if (cam != null)
                cam.Priority = ++_camPriority;
        }

        private void AssignControllers()
        {
            foreach (var setting in _sceneStateSettings)
            {
                setting.controller = setting.sceneObj.GetComponent<SceneStateController>();
            }
        }

        public void SpawnWeapon(GameObject gunPrefab, WeaponState state, float offset, WeaponSize size)
        {
            var gun = Instantiate(gunPrefab, _sceneStateSettings[0].gunTransform);

            // The gun's WeaponController is read from the instantiated prefab's second child, not
            // its root.
            gun = gun.transform.GetChild(1).gameObject;
            var weapon = gun.GetComponent<WeaponController>();
            _weaponSize = size;
            weapon.SwitchState(state);
            SwitchState(state);
        }

        public void SwitchState(WeaponState state)
        {
            StartCoroutine(AwaitSwitchState(state));
        }

        private IEnumerator AwaitSwitchState(WeaponState state)
        {
            // On the first switch there is no current setting, so null is yielded, which only
            // waits one frame.
            yield return _currentSceneStateSetting?.controller.ExitSceneState();

            _currentSceneStateSetting?.sceneObj.SetActive(false);

            // A setting matching the exact weapon size wins; otherwise one marked WeaponSize.Any
            // for that state is used.
            var nextState =
                _sceneStateSettings.FirstOrDefault(n => n.targetState == state && n.size == _weaponSize) ??
                _sceneStateSettings.FirstOrDefault(n => n.targetState == state && n.size == WeaponSize.Any);

            if (nextState == null)
            {
                throw new Exception("State Setting not defined in Scene");
            }

            nextState.sceneObj.SetActive(true);

            _currentSceneStateSetting = nextState;

            yield return _currentSceneStateSetting.controller.EnterSceneState(_weaponSize);
            Debug.Log($"Gun stage {state} entered");
            // Raised only after the new stage has fully entered.
            _switchStateSO.RaiseEvent(state);
        }
    }
    
    [Serializable]
    public class WeaponSceneStateSetting
    {
        public string name;
        public GameObject sceneObj;
        public WeaponState targetState;
        public WeaponSize size;
        public Transform gunTransform;
        public SceneStateController controller;
    }
}
