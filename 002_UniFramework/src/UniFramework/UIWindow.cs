using System;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 界面特性: the prefab address and layer a window is opened from.
	/// resident windows stay open through CloseAll() and are never closed by the hide timer;
	/// hideTimeToClose is how many seconds a hidden window waits before it is closed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class WindowAttribute : Attribute
	{
		/// <summary>
		/// 窗口层级
		/// </summary>
		public readonly UILayer WindowLayer;

		/// <summary>
		/// 资源定位地址
		/// </summary>
		public readonly string Location;

		/// <summary>
		/// 常驻窗口
		/// </summary>
		public readonly bool Resident;

		/// <summary>
		/// 隐藏窗口关闭时间 (seconds)
		/// </summary>
		public readonly int HideTimeToClose;

		public WindowAttribute(UILayer layer, string prefab, bool resident = false, int hideTimeToClose = 10)
		{
			WindowLayer = layer;
			Location = prefab;
			Resident = resident;
			HideTimeToClose = hideTimeToClose;
		}
	}

	/// <summary>
	/// UI基类: the GameObject a window or widget runs on and child lookups below it.
	/// Lookups use Transform.Find, so a path is a slash-separated chain of child names from the
	/// window's root; a missing path gives null (and a warning).
	/// </summary>
	public class UIBase
	{
		/// <summary>
		/// 窗口根节点
		/// </summary>
		public GameObject gameObject { get; internal set; }

		public Transform transform { get; internal set; }

		/// <summary>
		/// The root's RectTransform; null if the prefab root has a plain Transform.
		/// </summary>
		public RectTransform rectTransform { get; internal set; }

		internal void BindGameObject(GameObject go)
		{
			gameObject = go;
			transform = go != null ? go.transform : null;
			rectTransform = transform as RectTransform;
		}

		public Transform FindChild(string path)
		{
			return FindChildImp(this, path);
		}

		public Transform FindChild(UIBase uiBase, string path)
		{
			return FindChildImp(uiBase, path);
		}

		/// <summary>
		/// Null when the path is missing or the child has no T.
		/// </summary>
		public T FindChildComponent<T>(string path) where T : Component
		{
			return FindChildComponentImp<T>(this, path);
		}

		public T FindChildComponent<T>(UIBase uiBase, string path) where T : Component
		{
			return FindChildComponentImp<T>(uiBase, path);
		}

		private static Transform FindChildImp(UIBase uiBase, string path)
		{
			if (uiBase == null || uiBase.transform == null)
			{
				return null;
			}

			Transform target = uiBase.transform.Find(path);
			if (target == null)
			{
				Debug.LogWarning($"{uiBase.GetType().Name}: child '{path}' not found.");
				return null;
			}

			return target;
		}

		private static T FindChildComponentImp<T>(UIBase uiBase, string path) where T : Component
		{
			Transform target = FindChildImp(uiBase, path);
			return target != null ? target.GetComponent<T>() : null;
		}
	}

	/// <summary>
	/// 界面基类
	/// Made by UIModule from the [Window] attribute. On show: ScriptGenerator, RegisterEvent,
	/// OnCreate, OnRefresh; shown again while open: OnRefresh; on close: UnregisterEvent, OnDestroy,
	/// then the GameObject is destroyed.
	/// </summary>
	public class UIWindow : UIBase
	{
		/// <summary>
		/// 自定义数据: the first user datum of the show call, or null.
		/// </summary>
		public object UserData { get; internal set; }

		/// <summary>
		/// 窗口名称 (also the name of its GameObject)
		/// </summary>
		public string WindowName => GetType().Name;

		public UILayer WindowLayer { get; internal set; }

		/// <summary>
		/// 资源定位地址
		/// </summary>
		public string AssetName { get; internal set; }

		public bool Resident { get; internal set; }

		public int HideTimeToClose { get; internal set; }

		/// <summary>
		/// True once the prefab is loaded and the window created, until it is closed.
		/// </summary>
		public bool IsLoaded => !IsLoading && !IsClosed && gameObject != null;

		internal bool IsLoading;
		internal bool IsClosed;
		internal object[] PendingUserDatas;

		/// <summary>
		/// Unscaled time the window was hidden at; negative while shown.
		/// </summary>
		internal float HideTime = -1f;

		#region 生命周期

		/// <summary>
		/// 代码自动生成绑定
		/// </summary>
		protected virtual void ScriptGenerator()
		{
		}

		/// <summary>
		/// 注册事件
		/// </summary>
		protected virtual void RegisterEvent()
		{
		}

		/// <summary>
		/// 窗口创建
		/// </summary>
		protected virtual void OnCreate()
		{
		}

		/// <summary>
		/// 窗口刷新
		/// </summary>
		protected virtual void OnRefresh()
		{
		}

		/// <summary>
		/// 注销事件
		/// </summary>
		protected virtual void UnregisterEvent()
		{
		}

		/// <summary>
		/// 窗口销毁
		/// </summary>
		protected virtual void OnDestroy()
		{
		}

		#endregion

		internal void InternalSetUserDatas(object[] userDatas)
		{
			UserData = userDatas != null && userDatas.Length > 0 ? userDatas[0] : null;
		}

		/// <summary>
		/// Stops early if a step closes the window.
		/// </summary>
		internal void InternalCreate(GameObject go)
		{
			BindGameObject(go);
			ScriptGenerator();
			if (IsClosed) return;
			RegisterEvent();
			if (IsClosed) return;
			OnCreate();
			if (IsClosed) return;
			OnRefresh();
		}

		internal void InternalRefresh()
		{
			OnRefresh();
		}

		internal void InternalDestroy()
		{
			UnregisterEvent();
			OnDestroy();
		}
	}
}
