/*
 * Event channel passing one Queue of PartRinseInfo to all listeners; because they share that
 * instance, a dequeue by one listener is seen by the listeners after it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using GunAssembly;


[CreateAssetMenu(fileName = "Weapon Part Queue Event", menuName = "Events/Weapon Part Queue Event Channel")]
public class PartRinseQueueEventChannelSO : ScriptableObject
{
    public UnityAction<Queue<PartRinseInfo>> OnEventRaised;

    public void RaiseEvent(Queue<PartRinseInfo> data)
    {
        OnEventRaised?.Invoke(data);
    }
}
