/*
 * Rotates a weapon part about the centre of its collider bounds, either from touch drags or
 * through static helpers. While the component is enabled it listens for drag events. Once
 * SetObjRot selects a part, each drag update turns that part by the scaled and clamped offset from
 * the drag start, applying only the change since the last update. The static helpers compute or
 * apply a rotation about a pivot, or animate a part along an arc to a target position and
 * rotation.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UniFramework;
using UnityEngine;

namespace GunAssembly
{
    public class WeaponPartRotate : MonoBehaviour
    {
        private WeaponController _weapon;
        /// <summary>
        /// The part that drags currently turn; while it is null, drags do nothing.
        /// </summary>
        private GameObject _partActive;
        /// <summary>
        /// World-space bounds centre captured when the part is selected, so the pivot stays fixed
        /// for the whole drag.
        /// </summary>
        private Vector3 _pivot;
        /// <summary>
        /// The turn already applied in the current drag.
        /// </summary>
        private Quaternion _dragRot = Quaternion.identity;
        private void OnEnable()
        {
            // Listeners are added here and removed in OnDisable, so a disabled or destroyed
            // component no longer receives drags.
            GameEvent.AddEventListener<TouchData>(GunInputEvent.ON_DRAG_START, OnRotateStart);
            GameEvent.AddEventListener<TouchData>(GunInputEvent.ON_DRAGGING, OnRotate);
        }

        private void OnDisable()
        {
            GameEvent.RemoveEventListener<TouchData>(GunInputEvent.ON_DRAG_START, OnRotateStart);
            GameEvent.RemoveEventListener<TouchData>(GunInputEvent.ON_DRAGGING, OnRotate);
        }

        private void OnRotateStart(TouchData touchData)
        {
            // Starting each drag from identity makes its first update apply the full rotation.
            _dragRot = Quaternion.identity;
        }

        private void Start()
        {
            // The controller on the same object supplies the sensitivity and clamp used by
            // OnRotate.
            _weapon = GetComponent<WeaponController>();
        }

        private void OnRotate(TouchData touchData)
        {
            if (ReferenceEquals(_partActive, null)) return;
            // The offset from the drag start is scaled and then clamped per axis to plus or minus
            // clamp degrees. For example, an offset of (40, -10) with sensitivity 0.5 and clamp 15
            // becomes (20, -5), then (15, -5), which gives Euler(5, 15, 0).
            Vector2 pos = (touchData.Position - (touchData.StartPos)) *
                          _weapon.ObjPickUpSettings.sensitivity;
            pos = new Vector2(Mathf.Clamp(pos.x, -_weapon.ObjPickUpSettings.clamp, _weapon.ObjPickUpSettings.clamp), Mathf.Clamp(pos.y, -_weapon.ObjPickUpSettings.clamp, _weapon.ObjPickUpSettings.clamp));
            // Horizontal drag turns about Y. Vertical drag turns about X with its sign inverted.
            // Only the change from the turn already applied in this drag is added.
            Quaternion rot = Quaternion.Euler(-pos.y, pos.x, 0);
            // For example, if the total yaw goes from 10 degrees to 15 degrees between updates, a
            // 5 degree step is applied.
            RotateAround(_partActive.transform, _pivot, rot * Quaternion.Inverse(_dragRot));
            _dragRot = rot;
        }

        public void SetObjRot(GameObject obj)
        {
            _partActive = obj;
            // The part must have a Collider, because the pivot is taken from its bounds centre at
            // the moment of selection.
            _pivot = obj.GetComponent<Collider>().bounds.center;
        }

        public void ClearObjRot()
        {
            _partActive = null;
            _pivot = Vector3.zero;
        }

        /// <summary>
        /// The step is the difference from the current rotation to Euler(rot), so the part ends at
        /// exactly that world rotation, and its position swings about the collider centre.
        /// </summary>
        public static void Rotate(Transform transform, Vector3 rot)
        {
            Vector3 pivotPoint = transform.GetComponent<Collider>().bounds.center;
            Quaternion rotation = Quaternion.Euler(rot) * Quaternion.Inverse(transform.rotation);
            RotateAround(transform, pivotPoint, rotation);
        }

        /// <summary>
        /// Over duration seconds this slerps the rotation and lerps the position toward the
        /// targets, and adds a sine arc for the jump. Each frame, the lerped point is swung about
        /// the collider's current centre by that frame's rotation step. A duration of zero or less
        /// skips the loop and only the final placement runs.
        /// </summary>
        public static IEnumerator SmoothJumpRotateAround(Transform transform, Vector3 targetEulerRotation, Vector3 targetPosition, float relativeJumpHeight, float duration, [CanBeNull] Action onComplete = null)
        {
            float time = 0f;
            Collider collider = transform.GetComponent<Collider>();
            Quaternion startRotation = transform.rotation;
            Quaternion targetRotation = Quaternion.Euler(targetEulerRotation);
            Vector3 startPosition = transform.position;
            Quaternion prevRotation = startRotation;
            float jumpHeight = relativeJumpHeight;
            while (time < duration)
            {
                float t = Mathf.Clamp01(time / duration);
                Quaternion currentRotation = Quaternion.Slerp(startRotation, targetRotation, t);
                Vector3 currentPosition = Vector3.Lerp(startPosition, targetPosition, t);
                Vector3 pivotPoint = collider.bounds.center;
                Quaternion deltaRotation = currentRotation * Quaternion.Inverse(prevRotation);
                // sin(t times pi) is 0 at both ends and 1 at t = 0.5, so a height of 2 lifts the
                // part 2 units at the midpoint and not at all at the start or end.
                float height = Mathf.Sin(t * Mathf.PI) * jumpHeight;
                GetRotateAroundTrans(currentPosition + Vector3.up * height, transform.rotation, pivotPoint, deltaRotation, out Vector3 newPos, out Quaternion newRot);
                transform.position = newPos;
                transform.rotation = newRot;
                prevRotation = currentRotation;
                // Time.deltaTime advances t, so the duration is in scaled game seconds.
                time += Time.deltaTime;
                yield return null;
            }
            // The loop stops short of t = 1, so the last step lands the part on its target.
            GetRotateAroundTrans(targetPosition, transform.rotation, collider.bounds.center, targetRotation * Quaternion.Inverse(prevRotation), out Vector3 endPos, out Quaternion endRot);
            transform.position = endPos;
            transform.rotation = endRot;
            onComplete?.Invoke();
        }

        public static void GetRotateAroundTrans(Vector3 originalPos, Quaternion originalRot, Vector3 pivotPoint, Quaternion rot, out Vector3 newPos, out Quaternion newRot)
        {
            // Rotating the offset from the pivot and adding the pivot back keeps the pivot fixed.
            // For example, a position of (1,0,0) about the pivot (0,0,0) with 90 degrees about Y
            // gives (0,0,-1). Pre-multiplying the rotation applies it in world space.
            newPos = rot * (originalPos - pivotPoint) + pivotPoint;
            newRot = rot * originalRot;
        }

        public static void RotateAround(Transform transform, Vector3 pivotPoint, Quaternion rot)
        {
            GetRotateAroundTrans(transform.position, transform.rotation, pivotPoint, rot, out Vector3 newPos, out Quaternion newRot);
            transform.position = newPos;
            transform.rotation = newRot;
        }

        /// <summary>
        /// Gives the same result as RotateAround about the collider centre, but returns it without
        /// changing the transform.
        /// </summary>
        public static (Vector3, Quaternion) CalculateRotateAround(Transform transform, Quaternion rot)
        {
            Vector3 pivotPoint = transform.GetComponent<Collider>().bounds.center;
            return (rot * (transform.position - pivotPoint) + pivotPoint, rot * transform.rotation);
        }
    }
}
