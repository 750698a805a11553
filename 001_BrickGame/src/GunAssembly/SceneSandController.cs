/*
 * Runs the sandblasting step of the scene. On entry it picks the cameras for the weapon size,
 * lifts and tilts the blaster group, and lets physics drop it until `TurnOffRb` sees it settle.
 * After that, event channels drive the work. A part pickup moves the part to `_partPos` and brings
 * the blaster to its working spot, frames the part with the working camera and tweens the rope
 * shorter. Ray events aim the blaster, trigger events switch its effect and sounds, and the
 * place-part event returns the camera, blaster and rope length. `_initCam` and `_workingCam` are
 * only set in `EnterSceneState`, so earlier events pass null cameras.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using GunAssembly;
using GogoGaga.OptimizedRopesAndCables;
using DG.Tweening;
using UnityEngine.Events;

namespace GunAssembly
{
    public class SceneSandController : SceneStateController
    {
        /// <summary>
        /// Pairs a weapon size with a virtual camera. `EnterSceneState` selects the entry whose
        /// size matches.
        /// </summary>
        [Serializable]
        public struct CameraOption { public WeaponSize size; public Cinemachine.CinemachineVirtualCameraBase cam; }
        [SerializeField] private RayDataEventChannelSO _rotateBlaster;
        [SerializeField] private BoolDataEventChannelSO _triggerBlaster;
        [SerializeField] private WeaponPartPickupEventChannelSO _animObjSO;
        [SerializeField] private WeaponPartPickupEventChannelSO _moveComplete;
        [SerializeField] private VoidDataEventChannelSO _placePart;

        [SerializeField] private Transform _sandBlasterGroup;
        [SerializeField] private GameObject _blaster;
        [SerializeField] private GameObject _blasterFX;
        [SerializeField] private Transform _partPos;
        [SerializeField] private Transform _blasterWorkingPos;
        [SerializeField] private Transform _blasterIdlePos;
        [SerializeField] private Rope _rope;
        [SerializeField] private Vector3 _baseRotation;
        [SerializeField] private float _smoothTime = 0.3f;
        [SerializeField] private SinAnim _blasterAnim;

        [SerializeField] private float _partAnimTime = 1;

        /// <summary>
        /// Each size may appear at most once here: `SingleOrDefault` throws on two matches. No
        /// match yields a default struct whose `cam` is null.
        /// </summary>
        [SerializeField] private CameraOption[] _initCamOptions;
        [SerializeField] private CameraOption[] _workingCamOptions;

        [SerializeField] private AudioClip _startSfx;
        [SerializeField] private AudioClip _loopSfx;
        [SerializeField] private AudioClip _endSfx;

        /// <summary>
        /// Rope length read in `Start`. It is the start value of the rope tween in `HandleMovePart`
        /// and the length restored in `OnPlacePart`.
        /// </summary>
        private float _prevRopeLength;

        /// <summary>
        /// Per-axis angular velocity that `SmoothDampQuaternion` updates. It must persist across
        /// frames for the smoothing to be continuous.
        /// </summary>
        private Vector3 _currentVelocity;

        private Tweener _ropeLengthTweener;

        private Cinemachine.CinemachineVirtualCameraBase _initCam;
        private Cinemachine.CinemachineVirtualCameraBase _workingCam;

        private AudioSource _source;
        private AudioSource _loopSource;

        private void Awake()
        {
            // Needs at least two `AudioSource` components on this object, taken in component
            // order. The first plays one-shot clips through `PlaySfx`, the second loops
            // `_loopSfx`. Fewer than two throws here.
            var sources = GetComponents<AudioSource>();
            _source = sources[0];
            _loopSource = sources[1];
            _loopSource.loop = true;
            _loopSource.clip = _loopSfx;
        }

        private void Start()
        {
            _prevRopeLength = _rope.ropeLength;
            // The idle animation stays off until `TurnOffRb` finds the group at rest or
            // `PlaceBlaster` finishes its move.
            _blasterAnim.enabled = false;
        }

        protected override void OnEnable()
        {
            // Handlers are added here and removed in `OnDisable`, so a disabled controller ignores
            // the channels and re-enabling does not add duplicate handlers.
            base.OnEnable();
            _rotateBlaster.OnEventRaised += RotateBlaster;
            _triggerBlaster.OnEventRaised += TriggerBlaster;
            _animObjSO.OnEventRaised += HandleMovePart;
            _placePart.OnEventRaised += OnPlacePart;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _rotateBlaster.OnEventRaised -= RotateBlaster;
            _triggerBlaster.OnEventRaised -= TriggerBlaster;
            _animObjSO.OnEventRaised -= HandleMovePart;
            _placePart.OnEventRaised -= OnPlacePart;
        }

        private void RotateBlaster(Ray ray)
        {
            // Distance along the ray direction from the camera to the blaster's z plane. For
            // example, blaster z 5, camera z 0 and direction z 0.8 give 6.25. A direction with z 0
            // divides by zero.
            var distance = (_blaster.transform.position.z - Camera.main.transform.position.z) // world gun to camera distance
                / ray.direction.normalized.z; // normalized ray dir z to world z

            // Aims at the point 0.5 further along the ray than the blaster's z plane, measured
            // from the camera position rather than the ray origin.
            var target = Quaternion.LookRotation(
                Camera.main.transform.position + ray.direction.normalized * (distance + 0.5f) - _blaster.transform.position);
            _blaster.transform.rotation = SmoothDampQuaternion(_blaster.transform.rotation, target, ref _currentVelocity, _smoothTime);
        }

        private void TriggerBlaster(bool trigger)
        {
            _blasterFX.SetActive(trigger);
            // `PlaySfx` restarts the single one-shot source, so the end clip cuts off a
            // still-playing start clip.
            PlaySfx(trigger ? _startSfx : _endSfx);
            if (trigger)
                _loopSource.FadeInAsync(1f, 0.2f);
            else
                _loopSource.FadeOutAsync(0.2f);
        }

        /// <summary>
        /// Returns to the idle camera, tweens the blaster home, stops the blast, and sets the rope
        /// straight back to its stored length without tweening.
        /// </summary>
        private void OnPlacePart()
        {
            cameraSwitcher.RaiseEvent(_initCam);
            PlaceBlaster(_partAnimTime);
            TriggerBlaster(false);
            _rope.ropeLength = _prevRopeLength;
        }

        private void PlaceBlaster(float time)
        {
            // The idle animation resumes only when the position tween completes, so it does not
            // move the blaster while the tween does.
            _blaster.transform.DOMove(_blasterIdlePos.position, time).OnComplete(() => _blasterAnim.enabled = true);
            _blaster.transform.DORotateQuaternion(_blasterIdlePos.rotation, time);
        }

        private void HandleMovePart(WeaponPart part, TransformData targetTransform)
        {
            // Stops the idle animation before the blaster is tweened to its working position.
            _blasterAnim.enabled = false;
            // `targetTransform` is passed by ref and captured by the callback, so `_moveComplete`
            // receives its value as it stands when the move completes.
            MovePart(part, ref targetTransform, _partPos, 0.1f, _partAnimTime, onComplete: () => _moveComplete.RaiseEvent(part, targetTransform));

            _blaster.transform.DOMove(_blasterWorkingPos.position, _partAnimTime);

            // Frames the part's `BoxCollider` at `_partPos`. A part without one gives a null frame
            // target.
            cameraSwitcher.RaiseEvent(_workingCam, new CameraSettings()
            {
                fitFrameTarget = part.GetComponent<BoxCollider>(),
                fitFramePos = _partPos.position
            });

            // Shortens the rope from its stored length to 1.5 over the same time as the part move.
            _ropeLengthTweener = DOVirtual.Float(_prevRopeLength, 1.5f, _partAnimTime, (length) => _rope.ropeLength = length);
        }

        /// <summary>
        /// Smooths each Euler angle on its own with `SmoothDampAngle`, which takes the short way
        /// around 360. For example, from 350 to 10 degrees it moves +20 rather than −340.
        /// `currentVelocity` holds degrees per second per axis.
        /// </summary>
        public static Quaternion SmoothDampQuaternion(Quaternion current, Quaternion target, ref Vector3 currentVelocity, float smoothTime)
        {
            Vector3 currentEuler = current.eulerAngles;
            Vector3 targetEuler = target.eulerAngles;

            // Apply SmoothDamp to Euler angles
            float x = Mathf.SmoothDampAngle(currentEuler.x, targetEuler.x, ref currentVelocity.x, smoothTime);
            float y = Mathf.SmoothDampAngle(currentEuler.y, targetEuler.y, ref currentVelocity.y, smoothTime);
            float z = Mathf.SmoothDampAngle(currentEuler.z, targetEuler.z, ref currentVelocity.z, smoothTime);

            return Quaternion.Euler(x, y, z);
        }

        public override IEnumerator EnterSceneState(WeaponSize size)
        {
            // Chooses the cameras for this weapon size. Later events use these two fields.
            _initCam = _initCamOptions.SingleOrDefault(n => n.size == size).cam;
            _workingCam = _workingCamOptions.SingleOrDefault(n => n.size == size).cam;

            cameraSwitcher.RaiseEvent(_initCam);
            // Raises the group one unit and rolls it by a random whole angle from −15 to 14
            // degrees, since the integer overload of `Range` excludes the maximum.
            _sandBlasterGroup.transform.position += Vector3.up;
            _sandBlasterGroup.transform.rotation = _sandBlasterGroup.transform.rotation * Quaternion.Euler(0, 0, UnityEngine.Random.Range(-15, 15));

            var rb = _sandBlasterGroup.GetComponent<Rigidbody>();
            // Hands the group to physics so gravity drops it. The coroutine returns only after
            // `TurnOffRb` sees it settle, and a missing `Rigidbody` throws here.
            rb.isKinematic = false;
            yield return StartCoroutine(TurnOffRb(rb));
        }

        private IEnumerator TurnOffRb(Rigidbody rb)
        {
            // Starting the maxima at -1 lets the first moving frame set the peaks.
            float maxVel = -1, maxRot = -1;
            float waitTime = 0;
            // Ends only after the body has stayed below both speed limits, and below its earlier
            // peak minus 0.1 (at rest for a peak under 0.1), for 0.2 continuous seconds. Any
            // motion resets the timer.
            while (waitTime < 0.2f)
            {
                // Once the peak passes 0.3, the fixed 0.2 limit is the tighter linear test. For
                // example, a peak of 3 gives a 2.9 limit, while a peak of 0.25 gives 0.15.
                if (rb.linearVelocity.magnitude > Mathf.Max(maxVel - 0.1f, 0)
                    || rb.linearVelocity.magnitude > 0.2f
                    || rb.angularVelocity.magnitude > Mathf.Max(maxRot - 0.1f, 0)
                    || rb.angularVelocity.magnitude > 0.02f)
                {
                    maxVel = Mathf.Max(rb.linearVelocity.magnitude, maxVel);
                    maxRot = Mathf.Max(rb.angularVelocity.magnitude, maxRot);
                    waitTime = 0;
                }
                else
                {
                    // Accumulates real frame time only while every test passes.
                    waitTime += Time.deltaTime;
                }
                yield return null;
            }
            // Freezes the body again so physics no longer moves the group, and starts the idle
            // animation.
            rb.isKinematic = true;
            _blasterAnim.enabled = true;
        }

        public override IEnumerator ExitSceneState()
        {
            // Random roll from −15 to 14 degrees over 0.25 s, running alongside the move. Only the
            // 0.5 s move to world x −1 is awaited.
            _sandBlasterGroup.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(-15, 15)), 0.25f, RotateMode.Fast);
            yield return _sandBlasterGroup.DOMoveX(-1, 0.5f).SetEase(Ease.OutFlash).WaitForCompletion();
        }

        /// <summary>
        /// Releases the group to physics and pushes it with an impulse of 500 along this object's
        /// right axis.
        /// </summary>
        private void YeetCan()
        {
            var rb = _sandBlasterGroup.GetComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.AddForce(transform.right * 500, ForceMode.Impulse);
        }

        private void PlaySfx(AudioClip clip)
        {
            // Stops the current clip first, so only one one-shot plays at a time.
            _source.Stop();
            _source.clip = clip;
            _source.Play();
        }
    }
}
