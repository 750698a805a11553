/*
 * Pools ICacheObject items in a separate list per key. Each created item is stamped with its key,
 * so RecoverObject can route it back to that key's list without the caller naming the key.
 * CreateObject reuses the oldest cached item for the key or builds a new one. ClearPool or Dispose
 * empties every list through a clear callback or the built-in disposal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// 类型安全的对象池, 可以按照key区分池子
/// </summary>
public class ObjectPoolByKey<T> where T : class, ICacheObject
{
    private Dictionary<object, List<T>> dicCache; //缓存对象
    /// <summary>
    /// Counts the keys seen, not the cached items.
    /// </summary>
    public int Count => dicCache.Count;
    public int maxCacheCount = int.MaxValue;
    public ObjectPoolByKey()
    {
        dicCache = new Dictionary<object, List<T>>();
    }

    public T CreateObject(object key)
    {
        if (dicCache.TryGetValue(key, out var listCache))
        {
            // Takes items from the front and skips null entries; an empty or all-null list falls
            // through to Create.
            while (listCache.Count > 0)
            {
                var data = listCache[0];
                listCache.RemoveAt(0);
                if (data != null)
                {
                    return data;
                }
            }
            return Create(key);
        }
        else
        {
            return Create(key);
        }
    }

    public delegate T DelegateCreateItem(object key);
    public ObjectPoolByKey<T>.DelegateCreateItem fnCreateItem;
    /// <summary>
    /// Uses fnCreateItem when it is set, else T's parameterless constructor; a null result is
    /// returned without a key being stamped.
    /// </summary>
    protected virtual T Create(object key)
    {
        ICacheObject t = null;
        if (fnCreateItem != null)
        {
            t = fnCreateItem(key);
        }
        else
        {
            t = Activator.CreateInstance(typeof(T)) as ICacheObject;
        }
        if (t != null)
        {
            t.SetCacheKey(key);
        }
        return (T)(object)t;
    }

    public bool RecoverObject(T item)
    {
        ICacheObject t = item as ICacheObject;
        if (item == null)
        {
            return false;
        }
        // The key comes from the item itself, stamped in Create.
        object key = t.GetCacheKey();
        if (!dicCache.TryGetValue(key, out var listCache))
        {
            listCache = new List<T>();
            dicCache[key] = listCache;
        }
        // Refuses once the list already holds maxCacheCount items. A refused item stays with the
        // caller.
        if (listCache.Count >= maxCacheCount)
        {
            return false;
        }
        // Recovering an item already in the list still returns true but adds no second copy.
        if (!listCache.Contains(item))
        {
            listCache.Add(item);
        }
        return true;
    }
    public void Dispose()
    {
        ClearPool();
    }

    public delegate void DelegateClearItem(T item);

    public ObjectPoolByKey<T>.DelegateClearItem fnClearTitem;
    public void ClearPool()
    {
        foreach (var subPool in dicCache)
        {
            List<T> listPool = subPool.Value;
            while (listPool.Count > 0)
            {
                var data = listPool[0];
                listPool.RemoveAt(0);
                if (fnClearTitem != null)
                {
                    fnClearTitem(data);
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
        dicCache.Clear();
    }
}
