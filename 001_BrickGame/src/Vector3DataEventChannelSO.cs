/*
 * Event channel that delivers a Vector3 to every listener subscribed to OnEventRaised.
 */
using UnityEngine;
using UnityEngine.UI;
using GunAssembly;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "Vector3 Event", menuName = "Events/Vector3 Data Event Channel")]
public class Vector3DataEventChannelSO : ScriptableObject
{
    public UnityAction<Vector3> OnEventRaised;

    public void RaiseEvent(Vector3 data)
    {
        OnEventRaised?.Invoke(data);
    }
}
