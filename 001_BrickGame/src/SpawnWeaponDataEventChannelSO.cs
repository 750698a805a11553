using UnityEngine;
using UnityEngine.Events;

using GunAssembly;

// TYPE can be any serializable class (eg. AudioCueSO) that contains relevant info or instructions
// Create an asset for each event (eg. IntEventChannel), specify the type (eg. integer), and then create instances of that event
// All listeners of that event will react to the event being raised, while needing to know nothing about the sender.
// The sender also needs to know nothing about who is receiving the event.
[CreateAssetMenu(fileName = "Spawn Weapon Event", menuName = "Events/Spawn Weapon Data Event Channel")]
public class SpawnWeaponDataEventChannelSO : ScriptableObject
{
    /// <summary>
    /// Every raise also logs the object before the listeners run. With no subscriber, only the log
    /// happens.
    /// </summary>
    public UnityAction<GameObject, WeaponState, float, int> OnEventRaised;
    public void RaiseEvent(GameObject data, WeaponState state, float offset, int size)
    {
        Debug.Log(data);
        OnEventRaised?.Invoke(data, state, offset, size);
    }
}
