using UnityEngine;
using UnityEngine.Events;

// TYPE can be any serializable class (eg. AudioCueSO) that contains relevant info or instructions
// Create an asset for each event (eg. IntEventChannel), specify the type (eg. integer), and then create instances of that event
// All listeners of that event will react to the event being raised, while needing to know nothing about the sender.
// The sender also needs to know nothing about who is receiving the event.
[CreateAssetMenu(fileName = "Raycast Event", menuName = "Events/Raycast Data Event Channel")]
public class RaycastHitDataEventChannelSO : ScriptableObject
{
    /// <summary>
    /// Listeners should read the hit data only when hasHit is true. With no subscriber, raising
    /// does nothing.
    /// </summary>
    public UnityAction<Ray, bool, RaycastHit> OnEventRaised;

    public void RaiseEvent(Ray ray, bool hasHit, RaycastHit data)
    {
        OnEventRaised?.Invoke(ray, hasHit, data);
    }
}
