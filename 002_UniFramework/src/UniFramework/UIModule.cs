using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UniFramework
{
	public enum UIType
	{
		None,
		Window,
		Widget
	}

	/// <summary>
	/// Members rank from Bottom (0) to System (4). Inserting one shifts the int value of every
	/// member after it.
	/// </summary>
	public enum UILayer
	{
		Bottom,
		UI,
		Top,
		Tips,
		System,
	}

	/// <summary>
	/// Has the same two signatures as IResourceModule, so one resource module can also serve this
	/// narrower UI contract.
	/// </summary>
	public interface IUIResourceLoader
	{
		/// <summary>
		/// 加载游戏物体
		/// </summary>
		public GameObject LoadGameObject(string location, Transform parent = null);

		/// <summary>
		/// 异步加载游戏物体
		/// </summary>
		public UniTask<GameObject> LoadGameObjectAsync(string location, Transform parent = null,
			System.Threading.CancellationToken cancellationToken = default);
	}

	/// <summary>
	/// Windows are addressed by type, through generic or Type overloads with the same userDatas.
	/// Generic forms need a parameterless constructor. ShowUIAsync returns void and cannot be
	/// awaited; ShowUIAsyncAwait returns the window as a UniTask.
	/// </summary>
	public interface IUIModule
	{
		public Transform Root { get; }

		public Camera UICamera { get; }

		/// <summary>
		/// 轮询更新
		/// </summary>
		public void OnUpdate();

		/// <summary>
		/// 打开一个界面
		/// </summary>
		public void ShowUIAsync<T>(params object[] userDatas) where T : UIWindow, new();

		/// <summary>
		/// 打开一个界面
		/// </summary>
		public void ShowUIAsync(Type type, params object[] userDatas);

		/// <summary>
		/// 打开一个界面（阻塞方式）
		/// </summary>
		public void ShowUI<T>(params object[] userDatas) where T : UIWindow, new();

		/// <summary>
		/// 打开一个界面（阻塞方式）
		/// </summary>
		public void ShowUI(Type type, params object[] userDatas);

		/// <summary>
		/// 打开一个界面（异步方式边给资源）
		/// </summary>
		public UniTask<T> ShowUIAsyncAwait<T>(params object[] userDatas) where T : UIWindow, new();

		/// <summary>
		/// 关闭一个界面
		/// </summary>
		public void CloseUI<T>() where T : UIWindow;

		/// <summary>
		/// 关闭一个界面
		/// </summary>
		public void CloseUI(Type type);

		/// <summary>
		/// 隐藏一个界面
		/// </summary>
		public void HideUI<T>() where T : UIWindow;

		/// <summary>
		/// 隐藏一个界面
		/// </summary>
		public void HideUI(Type type);

		/// <summary>
		/// 关闭所有界面
		/// </summary>
		public void CloseAll();

		/// <summary>
		/// 关闭所有界面
		/// </summary>
		public void CloseAll(bool isShutDown);

	}
}
