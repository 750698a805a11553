/*
 * Scriptable-object event channel that hands a Cinemachine virtual camera and optional
 * CameraSettings to every subscribed listener, so the sender and the listeners never reference
 * each other.
 */
using Cinemachine;
using UnityEngine;
using GunAssembly;
using UnityEngine.UI;
using BobJeltes.RopeSystem;
using DG.Tweening;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "Camera Event", menuName = "Events/Camera Data Event Channel")]
public class CameraDataEventChannelSO : ScriptableObject
{
    public UnityAction<CinemachineVirtualCameraBase, CameraSettings?> OnEventRaised;

    /// <summary>
    /// When the settings argument is omitted, listeners receive null.
    /// </summary>
    public void RaiseEvent(CinemachineVirtualCameraBase data, in CameraSettings? fitFrameTarget = null)
    {
        OnEventRaised?.Invoke(data, fitFrameTarget);
    }
}
