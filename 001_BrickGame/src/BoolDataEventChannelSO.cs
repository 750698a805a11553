using UnityEngine;
using UnityEngine.Events;

// TYPE can be any serializable class (eg. AudioCueSO) that contains relevant info or instructions
// Create an asset for each event (eg. IntEventChannel), specify the type (eg. integer), and then create instances of that event
// All listeners of that event will react to the event being raised, while needing to know nothing about the sender.
// The sender also needs to know nothing about who is receiving the event.
[CreateAssetMenu(fileName = "BoolEvent", menuName = "Events/Bool Data Event Channel")]
public class BoolDataEventChannelSO : ScriptableObject
{
    /// <summary>
    /// Public field: assigning with = replaces every subscriber. Raising with no subscriber does
    /// nothing.
    /// </summary>
    public UnityAction<bool> OnEventRaised;

    public void RaiseEvent(bool data)
    {
        OnEventRaised?.Invoke(data);
    }
}
