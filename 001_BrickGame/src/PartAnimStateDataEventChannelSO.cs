/*
 * Event channel that passes a PartAnimState value to every listener subscribed to OnEventRaised.
 */
using UnityEngine;
using UnityEngine.UI;
using GunAssembly;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "Part Anim Event", menuName = "Events/Part Anim State Data Event Channel")]
public class PartAnimStateDataEventChannelSO : ScriptableObject
{
    public UnityAction<PartAnimState> OnEventRaised;

    public void RaiseEvent(PartAnimState data)
    {
        OnEventRaised?.Invoke(data);
    }
}
