using System.Collections.Generic;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 程序集热更新设置
	/// </summary>
	[CreateAssetMenu(menuName = "UniFramework/UpdateSetting", fileName = "UpdateSetting")]
	public class UpdateSetting : ScriptableObject
	{
		//===== Public fields =====
		/// <summary>
		/// Res下存放所有Dll的文件夹路径
		/// </summary>
		public string AssemblyTextAssetPath;

		/// <summary>
		/// Dll后缀
		/// </summary>
		public string AssemblyTextAssetExtension;
		
		/// <summary>
		/// 逻辑主Dll名称
		/// </summary>
		public string LogicMainDllName;

		/// <summary>
		/// 需要热更的程序集：Unity HybridCLR设定
		/// </summary>
		[Header("Auto sync with [HybridCLRGlobalSettings]")]
		public List<string> HotUpdateAssemblies;

		/// <summary>
		/// PartialClass方法补充：需要手动增加，其他另外分AOT自动更新，未设置的将默认设置为空
		/// </summary>
		[Header("Need manual setting!")]
		public List<string> AOTMetaAssemblies;

		/// <summary>
		/// These are defaults for newly created assets. Values serialized in an existing asset
		/// overwrite them on load.
		/// </summary>
		public UpdateSetting()
		{
			AssemblyTextAssetPath = "Res/DLL";
			AssemblyTextAssetExtension = ".bytes";
			LogicMainDllName = "HotFix.dll";
			// The main logic DLL also appears in the hot-update list, so the two must be kept in
			// step.
			HotUpdateAssemblies = new List<string>()
			{
				"HotFix.dll",
			};

			// Per the header above, this list is not synced automatically and must be edited by
			// hand when AOT dependencies change.
			AOTMetaAssemblies = new List<string>
			{
				// DLL list is get from [Unity->Pref->HybridCLR Window->Distribution]
				// mscorlib.dll
				"mscorlib.dll",

				// System.dll
				"System.dll",

				// System.Core.dll
				"System.Core.dll",
				
				// UniTask.dll
				"UniTask.dll",
				
				"UnityEngine.CoreModule.dll",
				
				"Unity.ResourceManager.dll",
				
				"Unity.Addressables.dll",
				

				"DOTween.dll",
				
				"Newtonsoft.Json.dll",
				
				"UniFramework.dll", 
				
				"UniLauncher.dll", 
				
			};
		}
	}
}
