/*
 * Single-queue pool for class instances with an optional size cap. CreateObject hands out queued
 * items first, RecoverObject enqueues until the cap is reached, and Clear empties the queue
 * through fnClearItem or the built-in disposal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// 通用对象池
/// </summary>
public class ObjectPoolUtil<T> where T : class
{
    public delegate T DelegateCreateItem();
    public ObjectPoolUtil<T>.DelegateCreateItem fnCreateItem;

    public delegate void DelegateClearItem(T item);
    public ObjectPoolUtil<T>.DelegateClearItem fnClearItem;

    public int maxCacheCount
    {
        get
        {
            return _maxCacheCount;
        }
        // Lowering the cap does not trim items already queued; it only refuses later recoveries.
        set
        {
            _maxCacheCount = value;
        }
    }
    public Queue<T> list = new Queue<T>();
    int _maxCacheCount = int.MaxValue;
    public ObjectPoolUtil()
    {

    }

    /// <summary>
    /// Also presizes the queue to the cap.
    /// </summary>
    public ObjectPoolUtil(int maxCacheCount)
    {
        _maxCacheCount = maxCacheCount;
        list = new Queue<T>(_maxCacheCount);
    }

    public int Count
    {
        get
        {
            return list.Count;
        }
    }

    public T CreateObject()
    {
        // Tries a cached item first, then fnCreateItem, then T's parameterless constructor.
        if (list.Count > 0)
            return list.Dequeue();
        if (fnCreateItem != null)
        {
            return fnCreateItem();
        }
        return (T)Activator.CreateInstance(typeof(T));
    }

    public bool RecoverObject(T item)
    {
        // With the cap at 3 and 3 items queued, a recovery returns false and the item is not
        // pooled.
        if (list.Count >= maxCacheCount)
        {
            return false;
        }
        list.Enqueue(item);
        return true;
    }

    public void Dispose()
    {
        Clear();
    }
    public void Clear()
    {
        while (list.Count > 0)
        {
            T data = list.Dequeue();
            if (fnClearItem != null)
            {
                fnClearItem(data);
            }
            else if (data is IDisposable)
            {
                ((data) as IDisposable).Dispose();
            }
            else if (data is Component)
            {
                Object.Destroy(((data) as Component).gameObject);
            }
            else if (data is Object)
            {
                Object.Destroy((data) as Object);
            }
        }
    }

}
