/*
 * Event channel passing a GameObject to all subscribers; RaiseEvent also logs the object to the
 * console first.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "GameObject Event", menuName = "Events/GameObject Data Event Channel")]
public class GameObjectDataEventChannelSO : ScriptableObject
{
    public UnityAction<GameObject> OnEventRaised;

    public void RaiseEvent(GameObject data)
    {
        Debug.Log(data);
        OnEventRaised?.Invoke(data);
    }
}
