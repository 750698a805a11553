using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Reflection;
using UniFramework.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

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

	/// <summary>
	/// 界面模块
	/// Windows are found by type: the [Window] attribute gives the prefab address and the layer.
	/// The prefab is loaded through the resource module (IUIResourceLoader over
	/// GameModule.Resource) under that layer's node of the UI root, a DontDestroyOnLoad object
	/// holding an overlay Canvas with a CanvasScaler (750x1334), one RectTransform per UILayer
	/// and the UICamera. The root is made on first use and made again if it was destroyed.
	/// </summary>
	public class UIModule : SingleInstance<UIModule>, IUIModule
	{
		/// <summary>
		/// 设计分辨率
		/// </summary>
		public static readonly Vector2 DesignResolution = new Vector2(750, 1334);

		public const string UIRootName = "UIRoot";
		public const string UICameraName = "UICamera";
		public const string UILayerName = "UI";

		private GameObject m_RootObject;
		private Camera m_UICamera;
		private readonly Dictionary<UILayer, RectTransform> m_LayerRoots = new Dictionary<UILayer, RectTransform>();

		/// <summary>
		/// Windows being loaded or open, in the order they were last shown.
		/// </summary>
		private readonly List<UIWindow> m_Windows = new List<UIWindow>();

		private IUIResourceLoader m_ResourceLoader;

		public UIModule()
		{
		}

		/// <summary>
		/// 资源加载器; defaults to a UIResourceLoader over the resource module.
		/// </summary>
		public IUIResourceLoader ResourceLoader
		{
			get => m_ResourceLoader ??= new UIResourceLoader();
			set => m_ResourceLoader = value;
		}

		/// <summary>
		/// 界面根节点 (the Canvas object)
		/// </summary>
		public Transform Root
		{
			get
			{
				EnsureRoot();
				return m_RootObject.transform;
			}
		}

		/// <summary>
		/// 界面相机
		/// </summary>
		public Camera UICamera
		{
			get
			{
				EnsureRoot();
				return m_UICamera;
			}
		}

		public T GetWindow<T>() where T : UIWindow
		{
			return GetWindow(typeof(T)) as T;
		}

		/// <summary>
		/// The open window of this type, or null (also while it is still loading).
		/// </summary>
		public UIWindow GetWindow(Type type)
		{
			var window = FindWindow(type);
			return window != null && window.IsLoaded ? window : null;
		}

		public bool HasWindow<T>() where T : UIWindow
		{
			return GetWindow(typeof(T)) != null;
		}

		/// <summary>
		/// 获取层级节点
		/// </summary>
		public RectTransform GetLayerRoot(UILayer layer)
		{
			EnsureRoot();
			return m_LayerRoots.TryGetValue(layer, out var layerRoot) ? layerRoot : m_LayerRoots[UILayer.UI];
		}

		#region 安全区

		/// <summary>
		/// 获取安全区 (Screen.safeArea, in screen pixels)
		/// </summary>
		public static Rect GetSafeAreaRect()
		{
			return Screen.safeArea;
		}

		/// <summary>
		/// 模拟刘海屏安全区: the screen less an iPhone X style notch, i.e. 44/812 of the long side at
		/// the top and 34/812 at the bottom in portrait, 44/812 on each side and 21/375 of the short
		/// side at the bottom in landscape.
		/// </summary>
		public static Rect GetSimulateNotchScreenRect()
		{
			float width = Screen.width;
			float height = Screen.height;
			if (height >= width)
			{
				float top = height * 44f / 812f;
				float bottom = height * 34f / 812f;
				return new Rect(0f, bottom, width, height - top - bottom);
			}

			float side = width * 44f / 812f;
			float landscapeBottom = height * 21f / 375f;
			return new Rect(side, landscapeBottom, width - side * 2f, height - landscapeBottom);
		}

		#endregion

		#region UI根节点

		private void EnsureRoot()
		{
			if (m_RootObject != null)
			{
				return;
			}

			// The root was destroyed (or never made): windows under it are gone too.
			DropStaleWindows();

			int uiLayer = LayerMask.NameToLayer(UILayerName);
			m_RootObject = new GameObject(UIRootName);
			if (uiLayer >= 0)
			{
				m_RootObject.layer = uiLayer;
			}

			m_RootObject.AddComponent<RectTransform>();
			GameObject.DontDestroyOnLoad(m_RootObject);

			var canvas = m_RootObject.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;

			var scaler = m_RootObject.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = DesignResolution;
			scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			scaler.matchWidthOrHeight = 0f;

			m_RootObject.AddComponent<GraphicRaycaster>();
			m_RootObject.AddComponent<UIModuleDriver>();

			// An orthographic camera centred on the canvas, sized to the screen, so that it maps a
			// screen point to the same world point the overlay canvas puts it at.
			var cameraObject = new GameObject(UICameraName);
			if (uiLayer >= 0)
			{
				cameraObject.layer = uiLayer;
			}

			cameraObject.transform.SetParent(m_RootObject.transform, false);
			cameraObject.transform.localPosition = new Vector3(0f, 0f, -1000f);
			m_UICamera = cameraObject.AddComponent<Camera>();
			m_UICamera.orthographic = true;
			m_UICamera.orthographicSize = Screen.height * 0.5f;
			m_UICamera.nearClipPlane = 0.3f;
			m_UICamera.farClipPlane = 2000f;
			m_UICamera.clearFlags = CameraClearFlags.Depth;
			m_UICamera.cullingMask = uiLayer >= 0 ? 1 << uiLayer : -1;
			m_UICamera.depth = 10f;

			m_LayerRoots.Clear();
			foreach (UILayer layer in Enum.GetValues(typeof(UILayer)))
			{
				var layerObject = new GameObject(layer.ToString());
				if (uiLayer >= 0)
				{
					layerObject.layer = uiLayer;
				}

				var layerRect = layerObject.AddComponent<RectTransform>();
				layerRect.SetParent(m_RootObject.transform, false);
				layerRect.anchorMin = Vector2.zero;
				layerRect.anchorMax = Vector2.one;
				layerRect.pivot = new Vector2(0.5f, 0.5f);
				layerRect.sizeDelta = Vector2.zero;
				layerRect.anchoredPosition = Vector2.zero;
				layerRect.localScale = Vector3.one;
				m_LayerRoots[layer] = layerRect;
			}

			// UI input needs an EventSystem; the game's scenes are not written, so the root
			// brings one when none exists.
			if (EventSystem.current == null)
			{
				var eventSystemObject = new GameObject("EventSystem");
				eventSystemObject.transform.SetParent(m_RootObject.transform, false);
				eventSystemObject.AddComponent<EventSystem>();
			}
		}

		private void DropStaleWindows()
		{
			if (m_Windows.Count == 0)
			{
				return;
			}

			var windows = m_Windows.ToArray();
			m_Windows.Clear();
			foreach (var window in windows)
			{
				bool wasLoaded = !window.IsLoading && !window.IsClosed && window.gameObject is not null;
				window.IsClosed = true;
				if (!wasLoaded)
				{
					continue;
				}

				try
				{
					window.InternalDestroy();
				}
				catch (Exception)
				{
					// The window's objects are already destroyed; its own teardown may fail on
					// them, and there is nothing left to clean up.
				}
			}
		}

		#endregion

		#region 轮询

		/// <summary>
		/// 轮询更新 (called every frame by the UI root): closes hidden windows whose
		/// hideTimeToClose has passed, unless they are resident.
		/// </summary>
		public void OnUpdate()
		{
			if (m_Windows.Count == 0)
			{
				return;
			}

			float now = Time.unscaledTime;
			var windows = m_Windows.ToArray();
			foreach (var window in windows)
			{
				if (window.IsClosed || window.Resident || window.HideTime < 0f || !window.IsLoaded)
				{
					continue;
				}

				if (!window.gameObject.activeSelf && now - window.HideTime >= window.HideTimeToClose)
				{
					CloseWindow(window);
				}
			}
		}

		#endregion

		#region 打开界面

		public void ShowUIAsync<T>(params object[] userDatas) where T : UIWindow, new()
		{
			ShowUIAsync(typeof(T), userDatas);
		}

		/// <summary>
		/// Fire and forget; a failure is logged.
		/// </summary>
		public void ShowUIAsync(Type type, params object[] userDatas)
		{
			ShowUIImpAsync(type, userDatas).Forget();
		}

		public void ShowUI<T>(params object[] userDatas) where T : UIWindow, new()
		{
			ShowUI(typeof(T), userDatas);
		}

		/// <summary>
		/// Loads and creates the window before returning. A window whose prefab can not be loaded
		/// is logged and not opened.
		/// </summary>
		public void ShowUI(Type type, params object[] userDatas)
		{
			CheckWindowType(type);
			var window = FindWindow(type);
			if (window != null)
			{
				if (window.IsLoading)
				{
					// An async load of it is under way: it opens with these data.
					SetPendingUserDatas(window, userDatas);
				}
				else
				{
					ReshowWindow(window, userDatas);
				}

				return;
			}

			window = CreateWindow(type, userDatas);
			if (window == null)
			{
				return;
			}

			GameObject go;
			try
			{
				window.IsLoading = true;
				m_Windows.Add(window);
				go = ResourceLoader.LoadGameObject(window.AssetName, GetLayerRoot(window.WindowLayer));
			}
			catch (Exception e)
			{
				FailWindow(window, e);
				return;
			}

			window.IsLoading = false;
			OpenWindow(window, go);
		}

		/// <summary>
		/// Completes with the window once it is created, or with null if it could not be loaded
		/// or was closed while loading.
		/// </summary>
		public async UniTask<T> ShowUIAsyncAwait<T>(params object[] userDatas) where T : UIWindow, new()
		{
			return await ShowUIImpAsync(typeof(T), userDatas) as T;
		}

		private async UniTask<UIWindow> ShowUIImpAsync(Type type, object[] userDatas)
		{
			CheckWindowType(type);
			var window = FindWindow(type);
			if (window != null)
			{
				if (window.IsLoading)
				{
					SetPendingUserDatas(window, userDatas);
					await UniTask.WaitUntil(() => !window.IsLoading);
					return window.IsClosed ? null : window;
				}

				ReshowWindow(window, userDatas);
				return window;
			}

			window = CreateWindow(type, userDatas);
			if (window == null)
			{
				return null;
			}

			GameObject go;
			try
			{
				window.IsLoading = true;
				m_Windows.Add(window);
				go = await ResourceLoader.LoadGameObjectAsync(window.AssetName, GetLayerRoot(window.WindowLayer));
			}
			catch (Exception e)
			{
				FailWindow(window, e);
				return null;
			}

			window.IsLoading = false;
			if (window.IsClosed)
			{
				// Closed while loading.
				if (go != null)
				{
					GameObject.Destroy(go);
				}

				return null;
			}

			OpenWindow(window, go);
			return window;
		}

		private static void CheckWindowType(Type type)
		{
			if (type == null || !typeof(UIWindow).IsAssignableFrom(type) || type.IsAbstract)
			{
				throw new GameFrameworkException($"'{type}' is not a window type.");
			}
		}

		/// <summary>
		/// A window without a [Window] attribute has no prefab: logged, null.
		/// </summary>
		private static UIWindow CreateWindow(Type type, object[] userDatas)
		{
			var attribute = type.GetCustomAttribute<WindowAttribute>(true);
			if (attribute == null || string.IsNullOrEmpty(attribute.Location))
			{
				Debug.LogError($"Window {type.Name} has no [Window] prefab address, so it can not be shown.");
				return null;
			}

			var window = (UIWindow)Activator.CreateInstance(type, true);
			window.AssetName = attribute.Location;
			window.WindowLayer = attribute.WindowLayer;
			window.Resident = attribute.Resident;
			window.HideTimeToClose = attribute.HideTimeToClose;
			window.PendingUserDatas = userDatas;
			return window;
		}

		private static void SetPendingUserDatas(UIWindow window, object[] userDatas)
		{
			if (userDatas != null && userDatas.Length > 0)
			{
				window.PendingUserDatas = userDatas;
			}
		}

		private void FailWindow(UIWindow window, Exception e)
		{
			window.IsLoading = false;
			window.IsClosed = true;
			m_Windows.Remove(window);
			Debug.LogError($"Window {window.WindowName} failed to load '{window.AssetName}': {e.Message}");
		}

		/// <summary>
		/// ScriptGenerator, RegisterEvent, OnCreate, OnRefresh on the freshly loaded prefab.
		/// </summary>
		private void OpenWindow(UIWindow window, GameObject go)
		{
			if (go == null)
			{
				FailWindow(window, new GameFrameworkException("no object was made"));
				return;
			}

			go.name = window.WindowName;
			if (!go.activeSelf)
			{
				go.SetActive(true);
			}

			go.transform.SetAsLastSibling();
			window.InternalSetUserDatas(window.PendingUserDatas);
			window.PendingUserDatas = null;
			window.HideTime = -1f;
			window.InternalCreate(go);
		}

		/// <summary>
		/// Shown again while open: new user data (if any) replace the old, the window comes to
		/// the front of its layer and is made visible, then OnRefresh runs.
		/// </summary>
		private void ReshowWindow(UIWindow window, object[] userDatas)
		{
			if (userDatas != null && userDatas.Length > 0)
			{
				window.InternalSetUserDatas(userDatas);
			}

			m_Windows.Remove(window);
			m_Windows.Add(window);
			window.HideTime = -1f;
			if (window.gameObject != null)
			{
				if (!window.gameObject.activeSelf)
				{
					window.gameObject.SetActive(true);
				}

				window.transform.SetAsLastSibling();
			}

			window.InternalRefresh();
		}

		private UIWindow FindWindow(Type type)
		{
			EnsureRoot();
			for (int i = m_Windows.Count - 1; i >= 0; i--)
			{
				if (m_Windows[i].GetType() == type)
				{
					return m_Windows[i];
				}
			}

			return null;
		}

		#endregion

		#region 关闭界面

		public void CloseUI<T>() where T : UIWindow
		{
			CloseUI(typeof(T));
		}

		/// <summary>
		/// UnregisterEvent, OnDestroy, then the GameObject is destroyed. A window still loading
		/// is dropped when its load ends. Closing a window that is not open does nothing.
		/// </summary>
		public void CloseUI(Type type)
		{
			var window = FindWindow(type);
			if (window != null)
			{
				CloseWindow(window);
			}
		}

		private void CloseWindow(UIWindow window)
		{
			if (window.IsClosed)
			{
				return;
			}

			m_Windows.Remove(window);
			window.IsClosed = true;
			if (window.IsLoading)
			{
				return;
			}

			try
			{
				window.InternalDestroy();
			}
			finally
			{
				if (window.gameObject != null)
				{
					GameObject.Destroy(window.gameObject);
				}
			}
		}

		public void HideUI<T>() where T : UIWindow
		{
			HideUI(typeof(T));
		}

		/// <summary>
		/// Deactivates an open window; ShowUI makes it visible again (with OnRefresh). A hidden
		/// window that is not resident is closed after its hideTimeToClose seconds.
		/// </summary>
		public void HideUI(Type type)
		{
			var window = FindWindow(type);
			if (window == null || !window.IsLoaded || !window.gameObject.activeSelf)
			{
				return;
			}

			window.gameObject.SetActive(false);
			window.HideTime = Time.unscaledTime;
		}

		/// <summary>
		/// Closes every window but the resident ones.
		/// </summary>
		public void CloseAll()
		{
			CloseAll(false);
		}

		/// <summary>
		/// Closes every window, newest first; resident windows too when shutting down.
		/// </summary>
		public void CloseAll(bool isShutDown)
		{
			var windows = m_Windows.ToArray();
			for (int i = windows.Length - 1; i >= 0; i--)
			{
				if (!isShutDown && windows[i].Resident)
				{
					continue;
				}

				CloseWindow(windows[i]);
			}
		}

		#endregion

		/// <summary>
		/// Closes everything and destroys the UI root.
		/// </summary>
		protected override void OnRelease()
		{
			CloseAll(true);
			if (m_RootObject != null)
			{
				GameObject.Destroy(m_RootObject);
			}

			m_RootObject = null;
			m_UICamera = null;
			m_LayerRoots.Clear();
		}
	}

	/// <summary>
	/// Sits on the UI root and drives UIModule.OnUpdate every frame.
	/// </summary>
	internal sealed class UIModuleDriver : MonoBehaviour
	{
		private void Update()
		{
			if (SingleInstance<UIModule>.IsValid)
			{
				SingleInstance<UIModule>.Instance.OnUpdate();
			}
		}
	}
}
