/*
 * Each frame, turns this object about its vertical axis to face along the line from the main
 * camera to a focus target, keeping its own X and Z rotation. The target arrives on a Transform
 * event channel, and the world origin is used when there is none. SetActive(false) stops Update
 * and tweens the rotation back to the one recorded at Start.
 */
using DG.Tweening;
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class LightFollowCam : MonoBehaviour
    {
        [SerializeField] private float _lightSmoothTime = 0.3f;
        private Camera _cam;
        private Transform _targetObj;
        [SerializeField] private TransformDataEventChannelSO _changeLightFocus;
        [SerializeField] private BoolDataEventChannelSO _setActive;
        private Quaternion _originalRot;

        // Start is called before the first frame update
        private void Start()
        {
            _cam = Camera.main;
            _originalRot = transform.rotation;
        }

        private void OnEnable()
        {
            _changeLightFocus.OnEventRaised += ChangeLightFocus;
        }

        private void OnDisable()
        {
            _changeLightFocus.OnEventRaised -= ChangeLightFocus;
        }

        public void SetActive(bool active)
        {
            // Setting enabled also runs OnEnable or OnDisable, so the focus subscription follows
            // this flag.
            enabled = active;
            if (!active)
            {
                transform.DORotateQuaternion(_originalRot, _lightSmoothTime);
            }
        }

        private void ChangeLightFocus(Transform target)
        {
            _targetObj = target;
        }

        // Update is called once per frame
        private void Update()
        {
            var targetRot = Quaternion.LookRotation((_targetObj != null ? _targetObj.position : Vector3.zero) -
                                                    _cam.transform.position);
            transform.rotation = Quaternion.Euler(transform.eulerAngles.x, targetRot.eulerAngles.y,
                transform.eulerAngles.z);
        }
    }
}
