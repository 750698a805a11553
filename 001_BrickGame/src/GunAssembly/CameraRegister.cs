/*
 * On Awake, passes this object's Cinemachine virtual camera to a camera event channel so that
 * listeners can register it.
 */
using Cinemachine;
using Obfuz;
using UnityEngine;

namespace GunAssembly
{
    [ObfuzIgnore]
    public class CameraRegister : MonoBehaviour
    {
        [SerializeField] private CameraDataEventChannelSO _addCamera;

        private void Awake()
        {
            _addCamera.RaiseEvent(GetComponent<CinemachineVirtualCamera>());
        }
    }
}
