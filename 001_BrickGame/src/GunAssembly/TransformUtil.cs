/*
 * Transform helpers for per-axis damped rotation and for testing whether a transform lies under
 * another.
 */
using UnityEngine;

namespace GunAssembly
{
    public static class TransformUtil
    {
        /// <summary>
        /// Damps each Euler axis separately with SmoothDampAngle, which takes the shorter way round
        /// 360 degrees. The caller must keep currentVelocity between frames.
        /// </summary>
        public static Quaternion SmoothDampQuaternion(Quaternion current, Quaternion target, ref Vector3 currentVelocity,
            float smoothTime)
        {
            Vector3 currentEuler = current.eulerAngles;
            Vector3 targetEuler = target.eulerAngles;

            return Quaternion.Euler(
                Mathf.SmoothDampAngle(currentEuler.x, targetEuler.x, ref currentVelocity.x, smoothTime),
                Mathf.SmoothDampAngle(currentEuler.y, targetEuler.y, ref currentVelocity.y, smoothTime),
                Mathf.SmoothDampAngle(currentEuler.z, targetEuler.z, ref currentVelocity.z, smoothTime)
            );
        }

        public static bool FindInParent(this Transform original, Transform compareTrans)
        {
            // The walk starts at original itself, so a transform counts as its own parent, and it
            // climbs to the root.
            for (Transform t = original; t != null; t = t.parent)
            {
                if (t == compareTrans)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
