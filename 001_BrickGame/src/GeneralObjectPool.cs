/*
 * Pools plain class instances in one queue per runtime type. CreateObject reuses a queued instance
 * or builds a new one, and RecoverObject returns an instance to its type's queue. The clear
 * methods empty the queues, optionally passing each instance to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 通用对象池, 操作与类无关的对象, 目前包含对类实例的对象池化, 池化元素本身为类实例
/// </summary>
public class GeneralObjectPool
{
    private Dictionary<Type, Queue<object>> maps = new Dictionary<Type, Queue<object>>();
    public object CreateObject(Type type)
    {
        Queue<object> queue = GetCache(type);
        if (queue.Count > 0)
        {
            return queue.Dequeue();
        }
        // The type needs a public parameterless constructor; otherwise Activator throws.
        return Activator.CreateInstance(type);
    }
    public T CreateObject<T>()
    {
        return (T)CreateObject(typeof(T));
    }
    private Queue<object> GetCache(Type type)
    {
        Queue<object> queue;
        if (!maps.TryGetValue(type, out queue))
        {
            queue = new Queue<object>();
            maps[type] = queue;
        }
        return queue;
    }
    public void RecoverObject(object obj)
    {
        // Keyed by the runtime type, so a subclass instance lands in its own queue and is not
        // returned by CreateObject of the base type.
        Type type = obj.GetType();
        Queue<object> queue = GetCache(type);
        queue.Enqueue(obj);
    }
    public void ClearAllPool(Action<object> callback = null)
    {
        var iter = maps.GetEnumerator();
        // Without a callback, items are only dropped here; unlike ClearPool, nothing is disposed
        // or destroyed.
        while (iter.MoveNext())
        {
            while (iter.Current.Value.Count > 0)
            {
                object first = iter.Current.Value.Dequeue();
                if (callback != null)
                {
                    callback(first);
                }
            }
        }
        maps.Clear();
    }
    public void ClearPool(Type type, Action<object> callback = null)
    {
        Queue<object> queue;
        if (maps.TryGetValue(type, out queue))
        {
            while (queue.Count > 0)
            {
                // A callback replaces the built-in disposal; otherwise IDisposable is checked
                // before Component, and a Component destroys its whole GameObject.
                object first = queue.Dequeue();
                if (callback != null)
                {
                    callback(first);
                }
                else if (first is IDisposable)
                {
                    (first as IDisposable).Dispose();
                }
                else if (first is Component)
                {
                    Object.Destroy((first as Component).gameObject);
                }
                else if (first is Object)
                {
                    Object.Destroy(first as Object);
                }
            }
        }
    }
}
