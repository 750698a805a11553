// Stand-in for Cinemachine 2.x (namespace Cinemachine): virtual cameras that keep their settings and a brain that puts its Camera on the live one; written from the project's callers.
using UnityEngine;

namespace Cinemachine
{
    /// <summary>Lens values a virtual camera hands to the real camera.</summary>
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;

        public static LensSettings Default => new LensSettings { FieldOfView = 40f, OrthographicSize = 10f, NearClipPlane = 0.1f, FarClipPlane = 5000f };
    }

    /// <summary>Base of the virtual cameras: the enabled one with the highest Priority is live (the latest enabled wins a tie).</summary>
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int m_Priority = 10;
        internal long m_ActivationStamp;
        private static long s_Stamp;

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }

        protected virtual void OnEnable() { m_ActivationStamp = ++s_Stamp; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt;
        public Transform m_Follow;
        public LensSettings m_Lens = LensSettings.Default;

        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }
    }

    /// <summary>On the Camera's object: each LateUpdate the Camera takes the live virtual camera's pose and lens (a cut, no blends).</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineVirtualCameraBase ActiveVirtualCamera
        {
            get
            {
                CinemachineVirtualCameraBase best = null;
                foreach (var vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
                {
                    if (vcam == null || !vcam.isActiveAndEnabled) continue;
                    if (best == null || vcam.Priority > best.Priority || (vcam.Priority == best.Priority && vcam.m_ActivationStamp > best.m_ActivationStamp))
                        best = vcam;
                }
                return best;
            }
        }

        public Camera OutputCamera => GetComponent<Camera>();

        private void LateUpdate()
        {
            var live = ActiveVirtualCamera;
            if (live == null || live.gameObject == gameObject) return;
            var pos = live.transform.position;
            transform.position = pos;
            var target = live.LookAt;
            transform.rotation = target != null && (target.position - pos).sqrMagnitude > 1e-8f
                ? Quaternion.LookRotation(target.position - pos, Vector3.up)
                : live.transform.rotation;
            var cam = OutputCamera;
            if (cam != null && live is CinemachineVirtualCamera v)
            {
                cam.fieldOfView = v.m_Lens.FieldOfView;
                cam.orthographicSize = v.m_Lens.OrthographicSize;
                cam.nearClipPlane = v.m_Lens.NearClipPlane;
                cam.farClipPlane = v.m_Lens.FarClipPlane;
            }
        }
    }
}
