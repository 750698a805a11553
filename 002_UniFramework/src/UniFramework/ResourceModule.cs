/*
 * Loads Addressables assets and instantiates GameObjects through AssetManager, which hands back an
 * AsyncOperationHandle for each request. Synchronous variants block on WaitForCompletion, while
 * asynchronous ones await the handle on the Update player-loop timing. Async loads use a
 * cancellation token bound to InstanceRoot's destruction, so Initialize must run after
 * InstanceRoot is set and before those loads. Results come back as return values, exceptions,
 * Action callbacks or LoadAssetCallbacks. AssetReferenceT overloads forward their RuntimeKey as a
 * location string to the string-based methods, and unloading is delegated to AssetManager by
 * location.
 */
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;

namespace UniFramework
{
	/// <summary>
	/// 资源管理器
	/// </summary>
	internal sealed class ResourceModule : Module, IResourceModule
	{
		/// <summary>
		/// 资源实例根节点
		/// </summary>
		public Transform InstanceRoot { set; get; }

		/// <summary>
		/// 取消异步操作
		/// </summary>
		public CancellationToken CancellationToken { private set; get; }

		/// <summary>
		/// 资源服务器地址
		/// </summary>
		public string HostServerURL { set; get; }

		// 异步操作系统参数
		public int AssetCapacity { set; get; }
		public override int Priority => 4;

		#region 模块管理

		public override void OnInit()
		{
		}

		public override void Shutdown()
		{
		}

		#endregion

		public void OnLowMemory()
		{
		}

		public void Initialize()
		{
			// GetCancellationTokenOnDestroy ties every async load that uses this property to the
			// destruction of InstanceRoot's GameObject; InstanceRoot must be non-null here or this
			// line throws NullReferenceException.
			CancellationToken = InstanceRoot.gameObject.GetCancellationTokenOnDestroy();
		}

		/// <summary>
		/// 【同步方法】加载资源对象
		/// </summary>
		/// <param name="location"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		/// <exception cref="GameFrameworkException"></exception>
		public T LoadAsset<T>(string location) where T : UnityEngine.Object
		{
			// Null and empty locations are rejected before AssetManager is called.
			if (string.IsNullOrEmpty(location))
			{
				throw new GameFrameworkException("Asset name is invalid.");
			}

			// Success is judged from the handle's Status and Result after the wait, not from the
			// returned bool.
			AssetManager.TryGetOrLoadObjectAsync<T>(location, out var handle);
			// 同步异步完成
			handle.WaitForCompletion();
			// A handle that succeeded but produced a null Result is also treated as a failure.
			if (handle.Status != AsyncOperationStatus.Succeeded || handle.Result == null)
			{
				throw new GameFrameworkException($"Failed to load asset at {location}.");
			}
			return handle.Result;
		}

		public void LoadAsset(string location, LoadAssetCallbacks loadAssetCallbacks, object userData)
		{
			// Stays null only when LoadAsset<T> threw and the filter caught it, which requires a
			// failure callback; that sends control to the failure branch below.
			object loadedAsset = null;
			try
			{
				loadedAsset = LoadAsset<UnityEngine.Object>(location);
			}
			catch (GameFrameworkException) when (loadAssetCallbacks.LoadAssetFailureCallback != null)
			{
				// The failure callback below reports it; without one the exception goes on.
			}
			if (loadedAsset != null)
			{
				// A synchronous load reports a duration of 0.
				loadAssetCallbacks.LoadAssetSuccessCallback(location, loadedAsset, 0f, userData);
				return;
			}

			string errorMessage = Utility.Text.Format("Can not load asset '{0}'.", location);
			// Status is always NotReady here, whatever the cause of the failure.
			loadAssetCallbacks.LoadAssetFailureCallback(location, LoadResourceStatus.NotReady, errorMessage, userData);
		}

		public T LoadAsset<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object
		{
			return LoadAsset<T>(assetReference.RuntimeKey.ToString());
		}

		public void LoadAsset<T>(AssetReferenceT<T> assetReference, LoadAssetCallbacks loadAssetCallbacks, object userData = null) where T : UnityEngine.Object
        {
			LoadAsset(assetReference.RuntimeKey.ToString(), loadAssetCallbacks, userData);
        }

		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		/// <param name="location">资源定位地址</param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public AsyncOperationHandle<T> LoadAssetAsyncHandle<T>(string location) where T : UnityEngine.Object
		{
			// Returns the handle without waiting; the caller decides whether to await it or block
			// on it.
			AssetManager.TryGetOrLoadObjectAsync<T>(location, out var handle);
			return handle;
		}

		/// <summary>
		/// 【同步方法】加载资源对象
		/// </summary>
		/// <returns></returns>
		public AsyncOperationHandle<T> LoadAssetSyncHandle<T>(string location) where T : UnityEngine.Object
		{
			var handle = LoadAssetAsyncHandle<T>(location);
			// Blocks until the load finishes; unlike LoadAsset<T>, a failed handle is returned
			// rather than thrown.
			handle.WaitForCompletion();
			return handle;
		}

		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		/// <param name="location">资源定位地址</param>
		/// <param name="callback">完成时的回调方法</param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public async void LoadAssetAsync<T>(string location, Action<T> callback) where T : UnityEngine.Object
		{
			// On a cache hit the callback runs synchronously, before this async void method
			// returns to its caller.
			if (AssetManager.TryGetObjectSync(location, out T cachedAsset))
			{
				callback?.Invoke(cachedAsset);
				return;
			}
			try
			{
				// A failed or cancelled load throws here, is logged below, and the callback is
				// never invoked.
				var result = await LoadAssetInternalAsync<T>(location, CancellationToken);
				callback?.Invoke(result);
			}
			catch (Exception ex)
			{
				Debug.LogError("Load asset failed: " + ex.Message);
			}
		}

		/// <summary>
		/// 【异步方法】加载资源对象（这种情况适用于被多次使用的资源 eg.UI图集，特效资源等）
		/// </summary>
		/// <param name="location"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public async UniTask<T> LoadAssetAsync<T>(string location) where T : UnityEngine.Object
		{
			return await LoadAssetInternalAsync<T>(location, CancellationToken);
		}

		/// <summary>
		/// 【异步方法】加载资源对象（这种情况适用于取用一次后就要释放掉的资源 eg.场景资源，地图数据资源等）
		/// </summary>
		/// <returns></returns>
		public async UniTask LoadAssetAsync(string location, LoadAssetCallbacks loadAssetCallbacks, object userData)
		{
			if (string.IsNullOrEmpty(location))
			{
				throw new GameFrameworkException("Asset name is invalid.");
			}

			if (loadAssetCallbacks == null)
			{
				throw new GameFrameworkException("Load asset callbacks is invalid.");
			}
			// Holds the start time, then is replaced by elapsed seconds: a start at 10.0 and a
			// finish at 10.5 report 0.5.
			float duration = Time.time;
			AssetManager.TryGetOrLoadObjectAsync<UnityEngine.Object>(location, out var handle);
			
			// Progress runs as a separate fire-and-forget loop alongside the await below.
			if (loadAssetCallbacks.LoadAssetUpdateCallback != null)
				InvokeProgress(location, handle, loadAssetCallbacks.LoadAssetUpdateCallback, userData).Forget();
			
			// When CancellationToken fires, this await throws OperationCanceledException and
			// neither callback runs.
			await handle.ToUniTask(PlayerLoopTiming.Update, CancellationToken);

			// Without a failure callback the failure becomes an exception; with one, it returns
			// after reporting.
			if (handle.Result == null || handle.Status == AsyncOperationStatus.Failed)
			{
				string errorMessage = Utility.Text.Format("Can not load asset '{0}'.", location);
				if (loadAssetCallbacks.LoadAssetFailureCallback != null)
				{
					loadAssetCallbacks.LoadAssetFailureCallback(location, LoadResourceStatus.NotReady, errorMessage, userData);
					return;
				}
				throw new GameFrameworkException(errorMessage);
			}
			
			duration = Time.time - duration;
			loadAssetCallbacks.LoadAssetSuccessCallback(location, handle.Result, duration, userData);

		}

		/// <summary>
		/// Shared by the typed async overloads; unlike the Action overload, it does no cache check
		/// first.
		/// </summary>
		private async UniTask<T> LoadAssetInternalAsync<T>(string location, CancellationToken cancellationToken) where T : UnityEngine.Object
		{
			AssetManager.TryGetOrLoadObjectAsync<T>(location, out var handle);
			await handle.ToUniTask(PlayerLoopTiming.Update, cancellationToken);
			if (handle.Status != AsyncOperationStatus.Succeeded || handle.Result == null)
			{
				throw new GameFrameworkException($"Failed to load asset at {location}.");
			}
			return handle.Result;
		}

		/// <summary>
		/// 【异步方法】加载资源对象（这种情况适用于被多次使用的资源 eg.UI图集，特效资源等）
		/// </summary>
		/// <param name="assetReference"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public UniTask LoadAssetAsync<T>(AssetReferenceT<T> assetReference, LoadAssetCallbacks loadAssetCallbacks, object userData = null) where T : UnityEngine.Object
		{
			return LoadAssetAsync(assetReference.RuntimeKey.ToString(), loadAssetCallbacks, userData);
		}

		/// <summary>
		/// 【异步方法】加载资源对象（这种情况适用于被多次使用的资源 eg.UI图集，特效资源等）
		/// </summary>
		/// <returns></returns>
		public UniTask<T> LoadAssetAsync<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object
		{
			return LoadAssetAsync<T>(assetReference.RuntimeKey.ToString());
		}

		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		/// <param name="assetReference"></param>
		/// <param name="callback"></param>
		/// <typeparam name="T"></typeparam>
		public void LoadAssetAsync<T>(AssetReferenceT<T> assetReference, Action<T> callback) where T : UnityEngine.Object
		{
			LoadAssetAsync<T>(assetReference.RuntimeKey.ToString(), callback);
		}

		/// <summary>
		/// 【同步方法】加载游戏物体
		/// </summary>
		/// <param name="parent">实例化对象的父亲</param>
		public GameObject LoadGameObject(string location, Transform parent = null)
		{
			// The instance always starts at the origin with identity rotation under the given
			// parent.
			AssetManager.TryInstantiateOrLoadAsync(location, Vector3.zero, Quaternion.identity, parent, out var handle);

			// 同步异步完成
			handle.WaitForCompletion();
			if (handle.Status != AsyncOperationStatus.Succeeded || handle.Result == null)
			{
				throw new GameFrameworkException($"Failed to load GameObject at {location}.");
			}
			return handle.Result;
		}

		/// <summary>
		/// 【异步方法】加载游戏物体
		/// </summary>
		/// <param name="parent">实例化对象的父亲</param>
		public async UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null, CancellationToken cancellationToken = default)
		{
			// CancellationToken.None equals default, so passing it still falls back to the
			// destroy-bound token.
			cancellationToken = cancellationToken == default ? CancellationToken : cancellationToken;
			AssetManager.TryInstantiateOrLoadAsync(location, Vector3.zero, Quaternion.identity, parent, out var handle);

			// 异步等待直到完成
			await handle.ToUniTask(PlayerLoopTiming.Update, cancellationToken);
			if (handle.Status != AsyncOperationStatus.Succeeded || handle.Result == null)
			{
				throw new GameFrameworkException($"Failed to load GameObject at {location}.");
			}

			return handle.Result;
		}

		/// <summary>
		/// 资源加载进度
		/// </summary>
		/// <param name="location"></param>
		/// <param name="assetHandle"></param>
		/// <param name="loadAssetUpdateCallback"></param>
		/// <param name="userData"></param>
		/// <typeparam name="T"></typeparam>
		/// <exception cref="GameFrameworkException"></exception>
		private async UniTaskVoid InvokeProgress<T>(string location, AsyncOperationHandle<T> assetHandle, LoadAssetUpdateCallback loadAssetUpdateCallback, object userData)
        {
			// LoadAssetAsync validates location before starting this loop, so on that path this
			// check does not trip.
			if (string.IsNullOrEmpty(location))
			{
				throw new GameFrameworkException("Asset name is invalid.");
			}

			try
			{
				// Polls once per frame; Percent is download progress, not overall load progress,
				// and the loop also stops if the handle becomes invalid.
				while (!assetHandle.IsDone && assetHandle.IsValid())
				{
					float progress = assetHandle.GetDownloadStatus().Percent;
					loadAssetUpdateCallback(location, progress, userData);

					await UniTask.Yield();
				}
				// 1f is sent once after the loop, even when it ended because the handle became
				// invalid or the load failed.
				loadAssetUpdateCallback(location, 1f, userData);
			}
            catch (Exception ex)
			{
				Debug.LogError("Progress update failed: " + ex.Message);
            }
		}

		/// <summary>
		/// 卸载资源对象
		/// </summary>
		/// <param name="location"></param>
		public void UnloadAsset(string location)
		{
			AssetManager.Unload(location);
		}

		/// <summary>
		/// 强制释放未被使用的资源对象
		/// </summary>
		public void UnloadUnusedAssets()
		{
			// The returned AsyncOperation is discarded, so unloading may finish after this method
			// returns.
			Resources.UnloadUnusedAssets();
		}
	}
}
