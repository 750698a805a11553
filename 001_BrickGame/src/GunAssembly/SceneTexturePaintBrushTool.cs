/*
 * Moves a paint brush that follows raycast events over a part. `PickUpTool` tweens the brush to
 * its working pose, scaling it in `ConstantAngle` mode, then notifies the
 * `SceneTexturePaintController` on the same object. On each `_placeBrush` event, `MoveBrush`
 * smooth-damps the brush to one of two poses. On a hit in `OffsetFromPart` mode it sits just off
 * the hit surface, lying along it, and the particle effect plays. Otherwise it sits a fixed
 * distance along the ray at the idle rotation, and a delayed `StopFX` ends the effect unless the
 * brush returns to a surface first. `PlaceToolOnFloor` sends the brush back and silences it.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace GunAssembly
{
    [RequireComponent(typeof(AudioSource))]
    public class SceneTexturePaintBrushTool : MonoBehaviour, ISceneTexturePaintTool
    {
        [field: SerializeField] public Transform Tool { get; private set; }
        [SerializeField] private float _smoothTime = 0.3f;
        [SerializeField] protected RaycastHitDataEventChannelSO _placeBrush;

        [SerializeField] private Transform _toolWorkingPos;
        [SerializeField] private Transform _toolIdlePos;
        [SerializeField] private float _toolAnimTime;
        [SerializeField] private ParticleSystem _toolFX;
        [SerializeField] private Vector3 _toolIdleRot;
        /// <summary>
        /// Distance kept between brush and surface along the hit normal.
        /// </summary>
        [SerializeField, Range(0.01f, 0.1f)] private float _toolOffset;
        [SerializeField] private float _fxTimeoutTime;

        [SerializeField] private SceneTexturePaintBrushOffsetType _brushOffsetType;
        /// <summary>
        /// Distance along the ray from its origin where the brush floats when it is not on a
        /// surface.
        /// </summary>
        [SerializeField, Range(0.1f, 0.5f)] private float _brushCamOffset;
        [SerializeField, Range(0.1f, 1f)] private float _pickUpScale;
        [System.Serializable]
        public enum SceneTexturePaintBrushOffsetType
        {
            OffsetFromPart,
            ConstantAngle
        }

        /// <summary>
        /// Position velocity for `Vector3.SmoothDamp`, carried across `MoveBrush` calls.
        /// </summary>
        private Vector3 _currentVelocity;
        /// <summary>
        /// Angular velocity for `SmoothDampQuaternion`, also kept between frames.
        /// </summary>
        private Vector3 _currentRot;

        private SceneTexturePaintController _paintController;

        Vector3 moveDelta;
        private AudioSource _audioSrc;
        /// <summary>
        /// True while the brush is on a surface. Pending `StopFX` coroutines read it to cancel
        /// themselves.
        /// </summary>
        private bool _shouldFXPlay;

        private void Start()
        {
            // `PickUpTool` uses this controller as its completion callback, so it must sit on the
            // same object.
            _paintController = GetComponent<SceneTexturePaintController>();
            _audioSrc = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            _placeBrush.OnEventRaised += MoveBrush;
        }

        private void OnDisable()
        {
            _placeBrush.OnEventRaised -= MoveBrush;
        }

        public void PickUpTool()
        {
            // The controller is told only when the move tween ends. The rotation and scale tweens
            // run alongside it.
            Tool.DOMove(_toolWorkingPos.position, _toolAnimTime).SetEase(Ease.OutFlash).OnComplete(_paintController.OnToolPickUp);
            Tool.DORotate(_toolIdleRot, _toolAnimTime);
            // Scaling applies only in `ConstantAngle` mode. `PlaceToolOnFloor` resets the scale to
            // 1 in either mode.
            if (_brushOffsetType == SceneTexturePaintBrushOffsetType.ConstantAngle)
                Tool.DOScale(_pickUpScale, _toolAnimTime);
        }

        public void PlaceToolOnFloor(float time, TweenCallback onComplete)
        {
            Tool.DOMove(_toolIdlePos.position, time).OnComplete(onComplete);
            Tool.DORotateQuaternion(_toolIdlePos.rotation, time);
            Tool.DOScale(1, time);
            if (_toolFX != null)
                _toolFX.Stop();
            if (_audioSrc.isPlaying)
                _audioSrc.Stop();
        }

        private void MoveBrush(Ray ray, bool hasHit, RaycastHit hit)
        {
            Vector3 targetPos;
            Quaternion targetRotation;
            if (hasHit && _brushOffsetType == SceneTexturePaintBrushOffsetType.OffsetFromPart)
            {
                targetPos = hit.point + hit.normal * _toolOffset;

                // A vector lying in the surface and perpendicular to this object's right axis,
                // flipped to point upward. This keeps the brush from turning over when the cross
                // product changes sign. `LookRotation` then points the brush along it, with its up
                // axis on the normal.
                var up = Vector3.Cross(-hit.normal, transform.right);
                up = up.y < 0 ? -up : up;
                targetRotation = Quaternion.LookRotation(up, hit.normal);
                _shouldFXPlay = true;
                if (_toolFX && !_toolFX.isPlaying)
                    _toolFX.Play();
            }
            else
            {
                // Taken on a miss, and on every call in `ConstantAngle` mode even when there is a
                // hit.
                targetPos = ray.GetPoint(_brushCamOffset);
                targetRotation = Quaternion.Euler(_toolIdleRot);
                _shouldFXPlay = false;

                // Every off-surface frame starts another `StopFX`. Each one ends early if the
                // brush gets back onto a surface.
                if (_toolFX)
                    StartCoroutine(StopFX());

            }
            Debug.Log(hit.normal);
            // Position and rotation ease toward the target across calls rather than snapping.
            Tool.position = Vector3.SmoothDamp(Tool.position, targetPos, ref _currentVelocity, _smoothTime);
            Tool.rotation = TransformUtil.SmoothDampQuaternion(Tool.rotation, targetRotation, ref _currentRot, _smoothTime);
            // Starts the brush sound again if it has stopped.
            if (!_audioSrc.isPlaying)
                _audioSrc.Play();
        }

        /// <summary>
        /// Waits up to `_fxTimeoutTime` seconds. If the brush touches a surface in that time it
        /// gives up; otherwise emission stops and live particles fade out. With a timeout of 0.5,
        /// the effect ends 0.5 s after the brush leaves the surface.
        /// </summary>
        private IEnumerator StopFX()
        {
            float currentTime = 0;
            while (currentTime < _fxTimeoutTime)
            {
                currentTime += Time.deltaTime;
                if (_shouldFXPlay)
                    yield break;
                yield return null;
            }

            if (_toolFX.isPlaying)
                _toolFX.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        }
    }
}
