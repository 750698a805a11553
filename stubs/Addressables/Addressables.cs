// Stand-in for Unity's Addressables API (UnityEngine.AddressableAssets.Addressables): addresses are files read by UnityEngine.StandIn.AssetFiles.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.StandIn;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>The address a key names: a string, an AssetReference's RuntimeKey or a location's PrimaryKey.</summary>
        internal static string AddressOf(object key)
        {
            switch (key)
            {
                case null: return null;
                case AssetReference r: return r.RuntimeKey?.ToString();
                case IResourceLocation l: return l.PrimaryKey;
                default: return key.ToString();
            }
        }

        /// <summary>Loads the asset at the address as the type (a component type picks it off a prefab's root); fails when missing.</summary>
        internal static object LoadObject(string address, Type type)
        {
            if (string.IsNullOrEmpty(address)) throw new InvalidKeyException(address, type);
            object asset = AssetFiles.Load(address, type);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
                asset = go.GetComponent(type);
            if (asset == null || !type.IsInstanceOfType(asset)) throw new InvalidKeyException(address, type);
            return asset;
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string address = AddressOf(key);
            return new AsyncOperationHandle<TObject>(new AssetOperation(address, () => LoadObject(address, typeof(TObject))));
        }

        /// <summary>Loads every key of a list (or the one key), calling back per asset; the result lists them in order.</summary>
        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback, bool releaseDependenciesOnFailure = true)
        {
            var addresses = new List<string>();
            if (key is IEnumerable keys && !(key is string)) { foreach (var k in keys) addresses.Add(AddressOf(k)); }
            else addresses.Add(AddressOf(key));
            return new AsyncOperationHandle<IList<TObject>>(new AssetOperation(string.Join(",", addresses), () =>
            {
                var list = new List<TObject>();
                foreach (var a in addresses) list.Add((TObject)LoadObject(a, typeof(TObject)));
                if (callback != null) foreach (var item in list) callback(item);
                return (IList<TObject>)list;
            }));
        }

        /// <summary>One location per key whose file exists (or that is an art type); none for unknown keys.</summary>
        public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key, Type type = null)
        {
            var addresses = new List<string>();
            if (key is IEnumerable keys && !(key is string)) { foreach (var k in keys) addresses.Add(AddressOf(k)); }
            else addresses.Add(AddressOf(key));
            return new AsyncOperationHandle<IList<IResourceLocation>>(new AssetOperation("locations", () =>
            {
                var list = new List<IResourceLocation>();
                foreach (var a in addresses)
                    if (!string.IsNullOrEmpty(a) && AssetFiles.Exists(a))
                        list.Add(new ResourceLocationBase(a, a, type ?? typeof(Object)));
                return (IList<IResourceLocation>)list;
            }));
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Transform parent = null, bool instantiateInWorldSpace = false)
        {
            string address = AddressOf(key);
            return new AsyncOperationHandle<GameObject>(new AssetOperation(address, () =>
                Object.Instantiate((GameObject)LoadObject(address, typeof(GameObject)), parent, instantiateInWorldSpace)));
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            string address = AddressOf(key);
            return new AsyncOperationHandle<GameObject>(new AssetOperation(address, () =>
                Object.Instantiate((GameObject)LoadObject(address, typeof(GameObject)), position, rotation, parent)));
        }

        /// <summary>Drops one reference of the handle; it turns invalid when none is left.</summary>
        public static void Release(AsyncOperationHandle handle)
        {
            var op = handle.op;
            if (op == null || op.Released) return;
            if (--op.RefCount <= 0) op.Released = true;
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) => Release((AsyncOperationHandle)handle);

        /// <summary>Releasing a loaded asset object: the files' cache keeps the asset, so there is nothing to free.</summary>
        public static void Release<TObject>(TObject obj) { }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null) return false;
            Object.Destroy(instance);
            return true;
        }

        /// <summary>There are no catalogs: every address is a file, so nothing stops resolving.</summary>
        public static void ClearResourceLocators() { }
    }

    public class InvalidKeyException : Exception
    {
        public object Key { get; }
        public Type Type { get; }
        public InvalidKeyException(object key, Type type)
            : base($"No asset found with key '{key}' of type {type?.Name}.") { Key = key; Type = type; }
    }
}
