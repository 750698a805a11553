/*
 * Runs a spray tool that ray events aim and bool events fire, for the
 * `SceneTexturePaintController` on the same object. `PickUpTool` tweens the tool into its working
 * pose and then calls the controller's `OnToolPickUp`. `RotateTool` turns the tool toward a point
 * a set distance beyond its own z plane along the camera ray. `TriggerTool` shows or hides the
 * spray effect, reports the state to the controller and plays a start or end clip.
 * `PlaceToolOnFloor` tweens the tool back and turns the spray off.
 */
using DG.Tweening;
using UnityEngine;

namespace GunAssembly
{
    public class SceneTexturePaintSprayTool : MonoBehaviour, ISceneTexturePaintTool
    {
        [field: SerializeField] public Transform Tool { get; private set; }
        [SerializeField] protected float _smoothTime = 0.3f;
        [SerializeField] protected RayDataEventChannelSO _rotateBlaster;
        [SerializeField] protected BoolDataEventChannelSO _triggerBlaster;

        [SerializeField] private Transform _toolWorkingPos;
        [SerializeField] private Transform _toolIdlePos;
        [SerializeField] private float _toolAnimTime;
        /// <summary>
        /// Extra distance along the ray past the tool's z plane to the aim point.
        /// </summary>
        [SerializeField] private float _brushPaintOffset = 0.3f;
        [SerializeField] private GameObject _toolFX;
        [SerializeField] private Transform _nozzle;
        [SerializeField] private AudioClip _sprayStartSFX;
        [SerializeField] private AudioClip _sprayEndSFX;
        [SerializeField] protected Vector3 _pickUpRot;

        private Vector3 _currentVelocity;

        private SceneTexturePaintController _paintController;

        private void Start()
        {
            _paintController = GetComponent<SceneTexturePaintController>();
        }

        private void OnEnable()
        {
            _rotateBlaster.OnEventRaised += RotateTool;
            _triggerBlaster.OnEventRaised += TriggerTool;
        }

        private void OnDisable()
        {
            _rotateBlaster.OnEventRaised -= RotateTool;
            _triggerBlaster.OnEventRaised -= TriggerTool;
        }

        public void PickUpTool()
        {
            // The controller is told when the move tween ends, while the rotation runs alongside
            // it.
            Tool.DOMove(_toolWorkingPos.position, _toolAnimTime).SetEase(Ease.OutFlash).OnComplete(_paintController.OnToolPickUp);
            Tool.DORotateQuaternion(_toolWorkingPos.rotation, _toolAnimTime);
        }

        public void PlaceToolOnFloor(float time, TweenCallback onComplete)
        {
            Tool.DOMove(_toolIdlePos.position, time).OnComplete(onComplete);
            Tool.DORotateQuaternion(_toolIdlePos.rotation, time);
            // Plays the end clip and reports `false` to the controller even if the spray was
            // already off.
            TriggerTool(false);
        }

        public void TriggerTool(bool trigger)
        {
            _toolFX.SetActive(trigger);
            // Lets the controller react to spraying starting or stopping.
            _paintController.OnToolTrigger(trigger);

            // Plays the clip once at this object's position through a temporary source.
            AudioSource.PlayClipAtPoint(trigger ? _sprayStartSFX : _sprayEndSFX, transform.position);
        }

        private void RotateTool(Ray ray)
        {
            // Same distance as in the sandblaster: for example, tool z 5, camera z 0 and direction
            // z 0.8 give 6.25, and the default offset puts the aim point at 6.55 along the ray.
            var distance = (Tool.transform.position.z - Camera.main.transform.position.z) // world gun to camera distance
                / ray.direction.normalized.z; // normalized ray dir z to world z
            Debug.Log(distance);
            var target = Quaternion.LookRotation(
                Camera.main.transform.position + ray.direction.normalized * (distance + _brushPaintOffset) - Tool.transform.position);
            // Eases toward the aim over frames using the stored `_currentVelocity`.
            Tool.rotation = TransformUtil.SmoothDampQuaternion(Tool.transform.rotation, target, ref _currentVelocity, _smoothTime);
        }
    }
}
