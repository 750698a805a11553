// Stand-in for the third-party Addressables helper AssetManager (global namespace), written from UniFramework's ResourceModule calls: a per-address cache of load handles.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public static class AssetManager
{
    private static readonly Dictionary<string, Dictionary<Type, AsyncOperationHandle>> Loaded =
        new Dictionary<string, Dictionary<Type, AsyncOperationHandle>>();

    static AssetManager() { EngineLoop.OnReset += Loaded.Clear; }

    /// <summary>Returns true when the asset is already loaded; otherwise starts (or reuses) the load. A failed load is retried.</summary>
    public static bool TryGetOrLoadObjectAsync<T>(string key, out AsyncOperationHandle<T> handle) where T : UnityEngine.Object
    {
        if (TryGetHandle(key, typeof(T), out var existing))
        {
            handle = new AsyncOperationHandle<T>(existing.op);
            return handle.IsDone;
        }
        handle = Addressables.LoadAssetAsync<T>(key);
        if (key != null)
        {
            if (!Loaded.TryGetValue(key, out var byType)) Loaded[key] = byType = new Dictionary<Type, AsyncOperationHandle>();
            byType[typeof(T)] = handle;
        }
        return false;
    }

    /// <summary>The asset when its load has already finished successfully.</summary>
    public static bool TryGetObjectSync<T>(string key, out T result) where T : UnityEngine.Object
    {
        result = null;
        if (!TryGetHandle(key, typeof(T), out var h) || !h.IsDone) return false;
        result = h.Result as T;
        return result != null;
    }

    /// <summary>
    /// Instantiates the prefab at the address: at once when it is loaded (returns true), else once it loads.
    /// With a parent and no placement (zero position, identity rotation) the copy keeps the prefab's local placement under the parent.
    /// </summary>
    public static bool TryInstantiateOrLoadAsync(string key, Vector3 position, Quaternion rotation, Transform parent, out AsyncOperationHandle<GameObject> handle)
    {
        bool loaded = TryGetOrLoadObjectAsync<GameObject>(key, out var template);
        var t = template;
        var op = new AssetOperation(key, () =>
        {
            var prefab = t.WaitForCompletion();
            if (t.Status != AsyncOperationStatus.Succeeded) throw t.OperationException ?? new Exception("Failed to load " + key);
            return Place(prefab, position, rotation, parent);
        });
        if (loaded) op.Complete();
        handle = new AsyncOperationHandle<GameObject>(op);
        return loaded;
    }

    public static void Unload(string key)
    {
        if (key == null || !Loaded.TryGetValue(key, out var byType)) return;
        Loaded.Remove(key);
        foreach (var h in byType.Values) Addressables.Release(h);
    }

    private static GameObject Place(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent)
    {
        if (parent != null && position == Vector3.zero && rotation == Quaternion.identity)
            return UnityEngine.Object.Instantiate(prefab, parent, false);
        return UnityEngine.Object.Instantiate(prefab, position, rotation, parent);
    }

    private static bool TryGetHandle(string key, Type type, out AsyncOperationHandle handle)
    {
        handle = default;
        if (key == null || !Loaded.TryGetValue(key, out var byType)) return false;
        if (!byType.TryGetValue(type, out handle)) return false;
        if (!handle.IsValid() || (handle.IsDone && handle.Status == AsyncOperationStatus.Failed))
        {
            byType.Remove(type);
            return false;
        }
        return true;
    }
}
