/*
 * Disassembly stage: turns the light follower on when entered and off when exited, which also
 * tweens the light back to its starting rotation.
 */
using System.Collections;
using UnityEngine;
using WeaponAssembly;

namespace GunAssembly
{
    public class SceneDisassembleController : SceneStateController
    {
        [SerializeField] private LightFollowCam _lightCtrl;
        
        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            _lightCtrl.SetActive(true);
            yield break;
        }
        
        public override IEnumerator ExitSceneState()
        {
            _lightCtrl.SetActive(false);
            yield break;
        }
    }
}
