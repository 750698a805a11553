/*
 * Event channel that broadcasts a WeaponState value to every listener subscribed to OnEventRaised.
 */
using UnityEngine;
using UnityEngine.UI;
using GunAssembly;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "Weapon State Event", menuName = "Events/Weapon State Data Event Channel")]
public class WeaponStateDataEventChannelSO : ScriptableObject
{
    public UnityAction<WeaponState> OnEventRaised;

    public void RaiseEvent(WeaponState data)
    {
        OnEventRaised?.Invoke(data);
    }
}
