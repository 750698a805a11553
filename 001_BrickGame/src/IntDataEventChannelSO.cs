/*
 * Event channel passing an int to every listener subscribed to OnEventRaised.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Int Event", menuName = "Events/Int Data Event Channel")]
public class IntDataEventChannelSO : ScriptableObject
{
    public UnityAction<int> OnEventRaised;

    public void RaiseEvent(int data)
    {
        OnEventRaised?.Invoke(data);
    }
}
