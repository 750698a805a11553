/*
 * Base MonoBehaviour that registers handlers on UniFramework.GameEvent and records an undo action
 * for each one, so all of them are removed when the object is destroyed. OnDestroy calls OnDispose
 * first, so subclasses clean up while their listeners are still attached, and only then
 * unregisters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrickGame
{
    public abstract class EventMono : MonoBehaviour
    {
        private readonly List<Action> m_UnregisterActions = new();

        protected void OnDestroy()
        {
            OnDispose();
            UnRegisterEvents();
        }

        protected virtual void OnDispose()
        {

        }
        protected void RemoveAllEventSubscriptions()
        {
            foreach (var unregisterAction in m_UnregisterActions)
            {
                unregisterAction?.Invoke();
            }
            m_UnregisterActions.Clear();
        }

        protected void UnRegisterEvents()
        {
            this.RemoveAllEventSubscriptions();
        }

        protected void AddEventListener<T>(
            int eventId,
            System.Action<T> handler
        )
        {
            UniFramework.GameEvent.AddEventListener(eventId, handler);
            // The lambda captures the same handler instance, so RemoveEventListener can match it.
            // Registering the same handler twice adds two undo entries.
            m_UnregisterActions.Add(() =>
            {
                UniFramework.GameEvent.RemoveEventListener(eventId, handler);
            });
        }

        protected void AddEventListener(
            int eventId,
            System.Action handler
        )
        {
            UniFramework.GameEvent.AddEventListener(eventId, handler);
            m_UnregisterActions.Add(() =>
            {
                UniFramework.GameEvent.RemoveEventListener(eventId, handler);
            });
        }
    }
}
