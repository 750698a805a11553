/*
 * Assembly stage: entering turns the light follower on, and exiting does nothing, so the light
 * keeps following.
 */
using System.Collections;
using Obfuz;
using UnityEngine;
using WeaponAssembly;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class SceneAssembleController : SceneStateController
    {
        [SerializeField] private LightFollowCam _lightCtrl;

        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            _lightCtrl.SetActive(true);
            yield break;
        }

        public override IEnumerator ExitSceneState()
        {
            yield break;
        }
    }
}
