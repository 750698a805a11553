using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 游戏框架模块管理系统
	/// Modules are made lazily. An interface IXxx is served by the class Xxx of the same namespace
	/// and assembly, so internal modules (ResourceModule, Update.UpdateDriver) are found too. A
	/// class that is not a Module but has a static Instance (a SingleInstance) is served by that
	/// instance, so ModuleSystem.GetModule&lt;IUIModule&gt;() is GameModule.UI.
	/// </summary>
	public static class ModuleSystem
	{
		private static readonly Dictionary<Type, object> s_ModuleMaps = new Dictionary<Type, object>();

		/// <summary>
		/// Sorted by Priority, highest first.
		/// </summary>
		private static readonly List<Module> s_Modules = new List<Module>();

		private static readonly List<IUpdateModule> s_UpdateModules = new List<IUpdateModule>();

		private static GameObject s_DriverObject;

		/// <summary>
		/// 获取游戏框架模块
		/// </summary>
		/// <typeparam name="T">要获取的游戏框架模块类型（接口或类）</typeparam>
		public static T GetModule<T>() where T : class
		{
			return GetModule(typeof(T)) as T;
		}

		/// <summary>
		/// 获取游戏框架模块
		/// </summary>
		public static object GetModule(Type type)
		{
			if (type == null)
			{
				throw new GameFrameworkException("Module type is invalid.");
			}

			if (s_ModuleMaps.TryGetValue(type, out var module))
			{
				return module;
			}

			Type moduleType = type;
			if (type.IsInterface)
			{
				// IResourceModule -> UniFramework.ResourceModule, IUpdateDriver -> UniFramework.Update.UpdateDriver.
				if (!type.Name.StartsWith("I") || type.Name.Length < 2)
				{
					throw new GameFrameworkException(Utility.Text.Format("You must get module by interface, but '{0}' is not.", type.FullName));
				}

				string moduleName = string.IsNullOrEmpty(type.Namespace)
					? type.Name.Substring(1)
					: Utility.Text.Format("{0}.{1}", type.Namespace, type.Name.Substring(1));
				moduleType = type.Assembly.GetType(moduleName) ?? Type.GetType(moduleName);
				if (moduleType == null || !type.IsAssignableFrom(moduleType))
				{
					throw new GameFrameworkException(Utility.Text.Format("Can not find module type '{0}'.", moduleName));
				}

				// The interface and its class share one module object.
				if (s_ModuleMaps.TryGetValue(moduleType, out module))
				{
					s_ModuleMaps[type] = module;
					return module;
				}
			}

			module = CreateModule(moduleType);
			s_ModuleMaps[moduleType] = module;
			s_ModuleMaps[type] = module;
			return module;
		}

		/// <summary>
		/// 注册一个已创建的模块，之后 GetModule 返回它
		/// </summary>
		public static void RegisterModule<T>(T module) where T : class
		{
			if (module == null)
			{
				throw new GameFrameworkException("Module is invalid.");
			}

			s_ModuleMaps[typeof(T)] = module;
			s_ModuleMaps[module.GetType()] = module;
			if (module is Module frameworkModule && !s_Modules.Contains(frameworkModule))
			{
				AddModule(frameworkModule);
			}
		}

		private static object CreateModule(Type moduleType)
		{
			if (typeof(Module).IsAssignableFrom(moduleType))
			{
				if (moduleType.IsAbstract)
				{
					throw new GameFrameworkException(Utility.Text.Format("Can not create abstract module '{0}'.", moduleType.FullName));
				}

				var module = (Module)Activator.CreateInstance(moduleType, true);
				AddModule(module);
				module.OnInit();
				return module;
			}

			// A singleton (e.g. SingleInstance<UIModule>) is served by its own instance.
			PropertyInfo instanceProperty = moduleType.GetProperty("Instance",
				BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
			if (instanceProperty != null && moduleType.IsAssignableFrom(instanceProperty.PropertyType))
			{
				return instanceProperty.GetValue(null);
			}

			return Activator.CreateInstance(moduleType, true);
		}

		private static void AddModule(Module module)
		{
			int index = s_Modules.FindIndex(m => m.Priority < module.Priority);
			if (index < 0)
			{
				s_Modules.Add(module);
			}
			else
			{
				s_Modules.Insert(index, module);
			}

			if (module is IUpdateModule)
			{
				RebuildUpdateModules();
				EnsureDriver();
			}
		}

		private static void RebuildUpdateModules()
		{
			s_UpdateModules.Clear();
			foreach (var module in s_Modules)
			{
				if (module is IUpdateModule updateModule)
				{
					s_UpdateModules.Add(updateModule);
				}
			}
		}

		/// <summary>
		/// Update modules need a per-frame tick; a hidden object carries it across scene loads.
		/// </summary>
		private static void EnsureDriver()
		{
			if (s_DriverObject != null)
			{
				return;
			}

			s_DriverObject = new GameObject("[ModuleSystem]");
			GameObject.DontDestroyOnLoad(s_DriverObject);
			s_DriverObject.AddComponent<ModuleSystemDriver>();
		}

		/// <summary>
		/// 所有游戏框架模块轮询
		/// </summary>
		/// <param name="elapseSeconds">逻辑流逝时间，以秒为单位。</param>
		/// <param name="realElapseSeconds">真实流逝时间，以秒为单位。</param>
		public static void Update(float elapseSeconds, float realElapseSeconds)
		{
			// A copy, so a module made during an update does not break the loop.
			var updateModules = s_UpdateModules.ToArray();
			foreach (var module in updateModules)
			{
				module.Update(elapseSeconds, realElapseSeconds);
			}
		}

		/// <summary>
		/// 关闭并清理所有游戏框架模块
		/// Modules shut down in reverse priority order; the next GetModule makes fresh ones.
		/// </summary>
		public static void Shutdown()
		{
			for (int i = s_Modules.Count - 1; i >= 0; i--)
			{
				s_Modules[i].Shutdown();
			}

			s_Modules.Clear();
			s_UpdateModules.Clear();
			s_ModuleMaps.Clear();

			if (s_DriverObject != null)
			{
				GameObject.Destroy(s_DriverObject);
			}

			s_DriverObject = null;
		}
	}

	/// <summary>
	/// Ticks ModuleSystem.Update once a frame.
	/// </summary>
	internal sealed class ModuleSystemDriver : MonoBehaviour
	{
		private void Update()
		{
			ModuleSystem.Update(Time.deltaTime, Time.unscaledDeltaTime);
		}
	}
}
