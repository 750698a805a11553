/*
 * Runs the wood-sanding scene. Entering switches to the idle camera and grows each scene object
 * from zero to its first recorded scale, and leaving shrinks them back to zero. Both wait
 * `_scaleAnimTime` before returning. The pickup and trigger hooks do nothing here.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GunAssembly
{
    public class SceneWoodSandController : SceneTexturePaintController
    {
        [SerializeField] private Transform[] _sceneObjs;
        [SerializeField] private float _scaleAnimTime;
        /// <summary>
        /// Scale of each scene object as first seen, kept across entries.
        /// </summary>
        private readonly Dictionary<Transform, Vector3> _authoredScales = new();

        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            cameraSwitcher.RaiseEvent(initCam);

            foreach (var t in _sceneObjs)
            {
                // `TryAdd` keeps the first value, so an object that an earlier exit left at zero
                // still grows back to its authored scale.
                _authoredScales.TryAdd(t, t.localScale);
                var scale = _authoredScales[t];
                t.localScale = Vector3.zero;
                t.DOScale(scale, _scaleAnimTime);
            }
            // Waits a fixed time equal to the tween length rather than awaiting the tweens
            // themselves.
            yield return new WaitForSeconds(_scaleAnimTime);
        }

        public override IEnumerator ExitSceneState()
        {
            foreach (var t in _sceneObjs)
            {
                // Scales objects to zero. EnterSceneState scales them back to the scale they had
                // on its first run.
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
