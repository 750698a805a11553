/*
 * Event channel passing a Transform to every OnEventRaised subscriber, so the code that raises it
 * and the listeners stay separate.
 */
using UnityEngine;
using UnityEngine.UI;
using GunAssembly;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "Transform Event", menuName = "Events/Transform Data Event Channel")]
public class TransformDataEventChannelSO : ScriptableObject
{
    public UnityAction<Transform> OnEventRaised;

    public void RaiseEvent(Transform data)
    {
        OnEventRaised?.Invoke(data);
    }
}
