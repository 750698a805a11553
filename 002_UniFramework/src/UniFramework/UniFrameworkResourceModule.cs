/*
 * Defines the resource-loading contract, built on Addressables types (AssetReferenceT,
 * AsyncOperationHandle) and UniTask. IResourceModule loads an asset or a GameObject by string
 * location or by asset reference in several forms: a direct return, LoadAssetCallbacks with
 * optional userData, an awaitable UniTask, or an Action<T> delegate. It also unloads an asset by
 * location, unloads unused assets and reacts to low memory. The enums and delegates here describe
 * load outcomes as a status code, progress, duration and the caller's userData.
 */
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;

namespace UniFramework
{
	/// <summary>
	/// Marked serializable so it can be stored on serialized fields; NORMAL is its only value.
	/// </summary>
	[Serializable]
	public enum EnvironmentType
	{
		NORMAL,
	}

	/// <summary>
	/// 加载资源状态
	/// </summary>
	public enum LoadResourceStatus : byte
	{
		/// <summary>
		/// Zero means success and every other value names a kind of failure; the two failure
		/// delegates below receive this type.
		/// </summary>
		Success = 0,
		NotExist = 1,
		NotReady = 2,
		DependencyError = 3,
		TypeError = 4,
		AssetError = 5,
	}

	/// <summary>
	/// The loaded asset reaches the success callback typed as object, so a handler casts it to the
	/// asset type it asked for; duration is passed alongside it.
	/// </summary>
	public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

	/// <summary>
	/// Failure delegates pair a LoadResourceStatus with a free-text error message.
	/// </summary>
	public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

	/// <summary>
	/// Progress callbacks report a float progress for the named asset or scene.
	/// </summary>
	public delegate void LoadAssetUpdateCallback(string assetName, float progress, object userData);

	/// <summary>
	/// Scene success hands over the loaded SceneManagement Scene.
	/// </summary>
	public delegate void LoadSceneSuccessCallback(string sceneAssetName, Scene scene, float duration, object userData);

	public delegate void LoadSceneFailureCallback(string sceneAssetName, LoadResourceStatus status, string errorMessage, object userData);

	public delegate void LoadSceneUpdateCallback(string sceneAssetName, float progress, object userData);

	public delegate void UnloadSceneSuccessCallback(string sceneAssetName, object userData);

	public delegate void UnloadSceneFailureCallback(string sceneAssetName, object userData);

	/// <summary>
	/// The UI module's IUIResourceLoader declares LoadGameObject and LoadGameObjectAsync with the
	/// same signatures as the ones here.
	/// </summary>
	public interface IResourceModule
	{
		public Transform InstanceRoot { get; set; }
		public string HostServerURL { get; set; }

		public int AssetCapacity { get; set; }

		public void Initialize();

		/// <summary>
		/// 加载资源对象（同步方式）
		/// </summary>
		public T LoadAsset<T>(string location) where T : UnityEngine.Object;

		/// <summary>
		/// 加载资源对象（回调方式）
		/// </summary>
		public void LoadAsset(string location, LoadAssetCallbacks loadAssetCallbacks, object userData = null);

		/// <summary>
		/// 加载资源对象（同步方式）
		/// </summary>
		public T LoadAsset<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object;

		/// <summary>
		/// 加载资源对象（回调方式）
		/// </summary>
		public void LoadAsset<T>(AssetReferenceT<T> assetReference, LoadAssetCallbacks loadAssetCallbacks,
			object userData = null) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象
		/// </summary>
		public AsyncOperationHandle<T> LoadAssetAsyncHandle<T>(string location) where T : UnityEngine.Object;

		/// <summary>
		/// 同步加载资源对象
		/// </summary>
		public AsyncOperationHandle<T> LoadAssetSyncHandle<T>(string path) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象（回调方式）
		/// </summary>
		public UniTask LoadAssetAsync<T>(AssetReferenceT<T> assetReference, LoadAssetCallbacks loadAssetCallbacks,
			object userData = null) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象（任务方式）
		/// </summary>
		public UniTask<T> LoadAssetAsync<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象（委托方式）
		/// </summary>
		public void LoadAssetAsync<T>(AssetReferenceT<T> assetReference, Action<T> callback) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象（回调方式）
		/// </summary>
		public UniTask LoadAssetAsync(string location, LoadAssetCallbacks loadAssetCallbacks,
			object userData = null);

		/// <summary>
		/// 异步加载资源对象（任务方式）
		/// </summary>
		public UniTask<T> LoadAssetAsync<T>(string location) where T : UnityEngine.Object;

		/// <summary>
		/// 异步加载资源对象（委托方式）
		/// </summary>
		public void LoadAssetAsync<T>(string location, Action<T> callback) where T : UnityEngine.Object;

		/// <summary>
		/// 加载游戏物体
		/// </summary>
		public GameObject LoadGameObject(string location, Transform parent = null);

		/// <summary>
		/// 异步加载游戏物体
		/// </summary>
		public UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null,
			System.Threading.CancellationToken cancellationToken = default);


		/// <summary>
		/// 当系统内存不足时触发
		/// </summary>
		public void OnLowMemory();

		/// <summary>
		/// 卸载资源对象
		/// </summary>
		public void UnloadAsset(string location);


		/// <summary>
		/// 卸载无用资源
		/// </summary>
		public void UnloadUnusedAssets();
	}
}
