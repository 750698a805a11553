/*
 * Maps integer event ids to EventDelegateData entries so code can subscribe handlers and fire
 * events with up to six typed arguments. The table is static, so every EventDispatcher instance
 * reads and writes the same subscriptions. An entry is created lazily on the first subscription to
 * its id and is not removed by RemoveEventListener. Each Send overload looks the id up and, if an
 * entry exists, hands its arguments to that entry's Callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UniFramework
{
    /// <summary>
    /// 事件逻辑
    /// </summary>
    public class EventDispatcher
    {
        /// <summary>
        /// Shared by all instances. An id gets its entry on the first AddEventListener for it.
        /// </summary>
        static readonly Dictionary<int, EventDelegateData> m_EventTable = new Dictionary<int, EventDelegateData>();

        /// <summary>
        /// Clears the subscriptions of every instance at once, because the table is static.
        /// </summary>
        internal void ClearEventTable()
        {
            m_EventTable.Clear();
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <param name="handler">事件回调</param>
        public bool AddEventListener(int eventType, Delegate handler)
        {
            if (!m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData = new EventDelegateData(eventType);
                m_EventTable.Add(eventType, eventDelegateData);
            }

            // Passes through the result of AddHandler unchanged.
            return eventDelegateData.AddHandler(handler);
        }

        /// <summary>
        /// 移出事件监听
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <param name="handler">事件回调</param>
        public void RemoveEventListener(int eventType, Delegate handler)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                // An id with no entry is ignored. The entry stays in the table even after its last
                // handler is removed.
                eventDelegateData.RmvHandler(handler);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send(int eventType)
        {
            // Firing an id that has no subscribers does nothing and creates no entry.
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback();
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1>(int eventType, TArg1 arg1)
        {
            // The generic overloads carry one to six arguments through to the Callback overload of
            // the same arity, keeping their static types.
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1, TArg2>(int eventType, TArg1 arg1, TArg2 arg2)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1, arg2);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1, TArg2, TArg3>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1, arg2, arg3);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1, TArg2, TArg3, TArg4>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1, arg2, arg3, arg4);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1, TArg2, TArg3, TArg4, TArg5>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3,
            TArg4 arg4, TArg5 arg5)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1, arg2, arg3, arg4, arg5);
            }
        }

        /// <summary>
        /// 触发事件
        /// </summary>
        /// <param name="eventType">事件类型</param>
        public void Send<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(int eventType, TArg1 arg1, TArg2 arg2, TArg3 arg3,
            TArg4 arg4, TArg5 arg5, TArg6 arg6)
        {
            if (m_EventTable.TryGetValue(eventType, out var eventDelegateData))
            {
                eventDelegateData.Callback(arg1, arg2, arg3, arg4, arg5, arg6);
            }
        }
    }
}
