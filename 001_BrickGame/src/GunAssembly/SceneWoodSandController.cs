using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace GunAssembly
{
    public class SceneWoodSandController : SceneTexturePaintController
    {
        [SerializeField] private Transform[] _sceneObjs;
        [SerializeField] private float _scaleAnimTime;

        /// <summary>
        /// Hides every scene object and scales it back up to its authored scale. The wait matches
        /// the tween time, so the state change completes once the objects are shown.
        /// </summary>
        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            cameraSwitcher.RaiseEvent(initCam);

            foreach (var t in _sceneObjs)
            {
                var scale = t.localScale;
                t.localScale = Vector3.zero;
                t.DOScale(scale, _scaleAnimTime);
            }
            yield return new WaitForSeconds(_scaleAnimTime);
        }

        public override IEnumerator ExitSceneState()
        {
            foreach (var t in _sceneObjs)
            {
                // Scales objects to zero. EnterSceneState reads the current scale as its target,
                // so it must run only after these tweens finish, or the captured scale will be
                // partial.
                t.DOScale(0, _scaleAnimTime);
            }
            yield return new WaitForSeconds(_scaleAnimTime);
        }

        protected override void OnPickUp()
        {
        }

        public override void OnToolPickUp()
        {
        }

        public override void OnToolTrigger(bool active)
        {
        }
    }
}
