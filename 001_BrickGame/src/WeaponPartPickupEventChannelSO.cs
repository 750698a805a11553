/*
 * Event channel passing a picked-up WeaponPart together with its TransformData to all
 * OnEventRaised listeners in one call.
 */
using UnityEngine;
using UnityEngine.Events;
using GunAssembly;


[CreateAssetMenu(fileName = "Weapon Part Pickup Event", menuName = "Events/Weapon Part Pickup Event Channel")]
public class WeaponPartPickupEventChannelSO : ScriptableObject
{
    public UnityAction<WeaponPart, TransformData> OnEventRaised;

    public void RaiseEvent(WeaponPart data, TransformData config)
    {
        OnEventRaised?.Invoke(data, config);
    }
}
