/*
 * Scene component that finds the resource module, configures it, and exposes guarded wrappers over
 * its load methods. Start must run before any wrapper: if the module is not registered, Start
 * returns early and m_ResourceModule stays null. Each wrapper returns default, null or nothing for
 * a null or empty location instead of reaching the module, which would throw for those.
 */
using System;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace UniFramework
{
	/// <summary>
	/// 资源管理器驱动
	/// </summary>
	[DisallowMultipleComponent]
	public class ResourceModuleDriver : MonoBehaviour
	{
		private IResourceModule m_ResourceModule;

		[SerializeField]
		private int m_AssetCapacity = 64;
		private void Start()
		{
			m_ResourceModule = ModuleSystem.GetModule<IResourceModule>();
			if (null == m_ResourceModule)
			{
				return;
			}

			// InstanceRoot must be set before Initialize, which reads its GameObject to build the
			// destroy-bound cancellation token; destroying this object cancels the module's
			// pending async loads.
			m_ResourceModule.InstanceRoot = transform;

			m_ResourceModule.HostServerURL = SettingsUtils.GetResDownloadPath("");

			m_ResourceModule.Initialize();
			// Assigned after Initialize, so Initialize itself does not see the serialized capacity
			// of 64.
			m_ResourceModule.AssetCapacity = m_AssetCapacity;
		}

		/// <summary>
		/// 【同步方法】加载资源对象
		/// </summary>
		/// <param name="location"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T LoadAsset<T>(string location) where T : UnityEngine.Object
		{
			// A null or empty location yields null here rather than the module's
			// GameFrameworkException.
			if (string.IsNullOrEmpty(location))
			{
				return default(T);
			}
			return m_ResourceModule.LoadAsset<T>(location);
		}

		/// <summary>
		/// 【同步方法】加载资源对象
		/// </summary>
		public void LoadAsset(string location, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
		{
			if (string.IsNullOrEmpty(location))
			{
				return;
			}
			m_ResourceModule.LoadAsset(location, loadAssetCallbacks, userData); ;
		}

		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		public async UniTask LoadAssetAsync(string location, LoadAssetCallbacks loadAssetCallbacks, object userData)
		{
			// An invalid location returns without calling any callback, so neither success nor
			// failure is reported.
			if (string.IsNullOrEmpty(location))
			{
				return;
			}
			await m_ResourceModule.LoadAssetAsync(location, loadAssetCallbacks, userData);
		}


		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		/// <param name="location"></param>
		/// <param name="callback"></param>
		/// <typeparam name="T"></typeparam>
		public void LoadAssetAsync<T>(string location, Action<T> callback) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(location))
			{
				return;
			}
			m_ResourceModule.LoadAssetAsync<T>(location, callback);
		}

		/// <summary>
		/// 【异步方法】加载资源对象
		/// </summary>
		/// <param name="location"></param>
		/// <param name="packageName"></param>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public async UniTask<T> LoadAssetAsync<T>(string location, string packageName = "") where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(location))
			{
				return default(T);
			}
			return await m_ResourceModule.LoadAssetAsync<T>(location);
		}

		/// <summary>
		/// 【同步方法】加载游戏物体
		/// </summary>
		public GameObject LoadGameObject(string location, Transform parent = null)
		{
			if (string.IsNullOrEmpty(location))
			{
				return null;
			}
			return m_ResourceModule.LoadGameObject(location, parent);
		}

		/// <summary>
		/// 【异步方法】加载游戏物体
		/// </summary>
		public async UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null,
			CancellationToken cancellationToken = default)
		{
			if (string.IsNullOrEmpty(location))
			{
				return null;
			}
			return await m_ResourceModule.LoadGameObjectAsync(location, parent, cancellationToken);
		
		}
	}
}
