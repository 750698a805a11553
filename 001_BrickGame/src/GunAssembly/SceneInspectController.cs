/*
 * Inspect stage whose enter and exit coroutines finish at once, with no setup or teardown.
 */
using System.Collections;
using WeaponAssembly;

namespace GunAssembly
{
    public class SceneInspectController : SceneStateController
    {
        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            yield break;
        }

        public override IEnumerator ExitSceneState()
        {
            yield break;
        }
    }
}
