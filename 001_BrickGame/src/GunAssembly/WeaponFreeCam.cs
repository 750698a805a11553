using System;
using Cinemachine;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    /// <summary>
    /// Orbits a virtual camera around its LookAt target while the player drags on the game view:
    /// horizontal drags turn about the world up axis, vertical drags about the camera's right axis.
    /// With no LookAt target the camera turns in place. Dispose stops listening and puts the camera
    /// back where it started.
    /// </summary>
    public class WeaponFreeCam : IDisposable
    {
        /// <summary>
        /// Keeps the camera from going over the top or under the bottom.
        /// </summary>
        private const float PitchLimit = 80f;

        private readonly FreeLookSettings _settings;
        private readonly Transform _camTrans;
        private readonly Vector3 _pivot;
        private readonly Vector3 _startPos;
        private readonly Quaternion _startRot;
        private readonly Vector3 _startRight;

        /// <summary>
        /// x is the yaw and y the pitch, in degrees from the camera's starting pose.
        /// </summary>
        private Vector2 _look;

        public WeaponFreeCam(FreeLookSettings settings, CinemachineVirtualCamera cam)
        {
            _settings = settings;
            _camTrans = cam.transform;
            _startPos = _camTrans.position;
            _startRot = _camTrans.rotation;
            _startRight = _startRot * Vector3.right;
            _pivot = cam.LookAt != null ? cam.LookAt.position : _startPos;

            // startingPos is the look the camera opens with.
            _look = settings.startingPos;
            Apply();
            GameEvent.AddEventListener<TouchData>(GunInputEvent.ON_DRAG, OnDrag);
        }

        private void OnDrag(TouchData touchData)
        {
            _look.x += touchData.Delta.x * _settings.sensitivityX;
            _look.y = Mathf.Clamp(_look.y - touchData.Delta.y * _settings.sensitivityY, -PitchLimit, PitchLimit);
            Apply();
        }

        private void Apply()
        {
            var orbit = Quaternion.AngleAxis(_look.x, Vector3.up) * Quaternion.AngleAxis(_look.y, _startRight);
            _camTrans.position = _pivot + orbit * (_startPos - _pivot);
            _camTrans.rotation = orbit * _startRot;
        }

        public void Dispose()
        {
            GameEvent.RemoveEventListener<TouchData>(GunInputEvent.ON_DRAG, OnDrag);
            _camTrans.position = _startPos;
            _camTrans.rotation = _startRot;
        }
    }
}
