/*
 * Base class for the painting scenes, shared by brush and spray tools through
 * `ISceneTexturePaintTool`, which it finds on the same object in `Start`. A part pickup event
 * moves the part to `_partPos`, frames it with the working camera and has the tool picked up. When
 * the part move ends it raises `_moveComplete` and calls the subclass's `OnPickUp`. The place-part
 * event goes back to the idle camera and sets the tool down. Only after that does it apply a state
 * switch that `CheckSwitchState` stored earlier. Subclasses supply the pickup and trigger hooks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace GunAssembly
{
    public abstract class SceneTexturePaintController : SceneStateController
    {
        [SerializeField] protected WeaponPartPickupEventChannelSO _animObjSO;
        [SerializeField] protected WeaponPartPickupEventChannelSO _moveComplete;
        [SerializeField] protected VoidDataEventChannelSO _placePart;
        [SerializeField] protected Transform _partPos;
        [SerializeField] protected float _partAnimTime = 1;
        [SerializeField] protected Cinemachine.CinemachineVirtualCameraBase initCam;
        [SerializeField] protected Cinemachine.CinemachineVirtualCameraBase workingCam;


        protected ISceneTexturePaintTool toolCtrl;

        private void Start()
        {
            // Looks up the tool in `Start`, so events before the first frame find `toolCtrl` null.
            toolCtrl = GetComponent<ISceneTexturePaintTool>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _animObjSO.OnEventRaised += HandleMovePart;
            _placePart.OnEventRaised += OnPlacePart;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _animObjSO.OnEventRaised -= HandleMovePart;
            _placePart.OnEventRaised -= OnPlacePart;
        }

        private void OnPlacePart()
        {
            cameraSwitcher.RaiseEvent(initCam);

            // The pending state switch waits for the tool's return tween to finish.
            toolCtrl.PlaceToolOnFloor(_partAnimTime, () =>
            {
                // The enum's zero value counts as "no switch requested".
                if (_toSwitchState != 0)
                {
                    SceneSwitchState(_toSwitchState);
                }
            });
        }

        private void HandleMovePart(WeaponPart part, TransformData targetTransform)
        {
            // Once the part reaches `_partPos`, listeners on `_moveComplete` are notified before
            // the subclass's `OnPickUp` runs.
            MovePart(part, ref targetTransform, _partPos, 0.1f, _partAnimTime, onComplete: () => { _moveComplete.RaiseEvent(part, targetTransform); OnPickUp(); });

            cameraSwitcher.RaiseEvent(workingCam, new CameraSettings()
            {
                fitFrameTarget = part.GetComponent<BoxCollider>(),
                fitFramePos = _partPos.position
            });

            toolCtrl.PickUpTool();
        }

        private WeaponState _toSwitchState;
        /// <summary>
        /// Rather than switching at once, this override records the requested state for
        /// `OnPlacePart` to apply later.
        /// </summary>
        protected override void CheckSwitchState(WeaponState state)
        {
            _toSwitchState = state;
        }

        protected abstract void OnPickUp();
        public abstract void OnToolPickUp();
        public abstract void OnToolTrigger(bool active);
    }
}
