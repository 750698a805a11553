/*
 * Plays the bluing setup as one DOTween sequence that the entering coroutine waits on. The stove
 * and pot slide in, water pours and rises, and the stove animates. Then the boiling effects and
 * looping sound start. Afterwards the camera moves to the SceneRinse component's initial camera.
 * Exiting slides the stove and pot along X and waits only for the pot.
 */
using System;
using System.Threading.Tasks;
using Cinemachine;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using GunAssembly;
using Obfuz;
using UnityEngine;
using WeaponAssembly;

namespace GunAssembly
{
    [ObfuzIgnore]
    [RequireComponent(typeof(SceneRinse))]
    public class SceneBlueController : SceneStateController
    {
        [SerializeField] private Transform _stove;
        [SerializeField] private Transform _pot;
        [SerializeField] private ParticleSystem _stoveFX;
        [SerializeField] private Animator _stoveAnim;
        [SerializeField] private string _stoveAnimName;

        [SerializeField] private Transform _water;
        [SerializeField] private float _waterStartHeight;
        [SerializeField] private float _waterEndHeight;
        [SerializeField] private ParticleSystem _waterStream;

        [SerializeField] private ParticleSystem _boilFx;

        [SerializeField] private AudioClip _waterInSfx;
        [SerializeField] private AudioClip _waterBoilSfx;
        [SerializeField] private AudioSource _source;

        [SerializeField] private float _duration;
        [SerializeField] private float _stoveAnimDuration;

        [SerializeField] private CinemachineVirtualCameraBase _initCam;
        
        private SceneRinse _sceneRinse;

        public override System.Collections.IEnumerator EnterSceneState(WeaponSize size)
        {
            _sceneRinse = GetComponent<SceneRinse>();
            var sequence = DOTween.Sequence();

            // The water is reset to its start height on every entry, so the rise tween always
            // starts low.
            _water.position = new Vector3(_water.position.x, _waterStartHeight, _water.position.z);
            cameraSwitcher.RaiseEvent(_initCam);
            // From(true) treats -1 as a relative offset, so the stove starts one unit to the left
            // and moves back to its placed position; the pot likewise drops from 1.5 units above.
            sequence.Append(_stove.DOMoveX(-1, _duration).From(true));
            sequence.Append(_pot.DOMoveY(1.5f, _duration).From(true));
            sequence.AppendCallback(() =>
            {
                _waterStream.Play();
                _source.clip = _waterInSfx;
                _source.Play();
            });
            // One second of pouring before the water level starts to rise.
            sequence.AppendInterval(1f);
            sequence.Append(_water.DOMoveY(_waterEndHeight, _duration));
            sequence.AppendCallback(() =>
            {
                _waterStream.Stop();
                _stoveAnim.Play(_stoveAnimName, 0);
                _source.Stop();
            });
            // Waits for the configured length of the stove animation before the boil effects
            // begin.
            sequence.AppendInterval(_stoveAnimDuration);
            sequence.AppendCallback(() =>
            {
                _stoveFX.Play();
                _boilFx.Play();
                _source.clip = _waterBoilSfx;
                _source.loop = true;
                _source.Play();
            });

            yield return sequence.WaitForCompletion();
            cameraSwitcher.RaiseEvent(_sceneRinse.initCam);
        }
        
        async UniTask PlaySfx()
        {
            _source.clip = _waterInSfx;
            _source.Play();
            await Task.Delay(TimeSpan.FromSeconds(1.5));
            _source.Stop();
            _source.clip = _waterBoilSfx;
            _source.loop = true;
            _source.Play();
        }

        public override System.Collections.IEnumerator ExitSceneState()
        {
            _stove.DOMoveX(1, _duration);
            yield return _pot.DOMoveX(1, _duration).WaitForCompletion();
        }
    }
}
