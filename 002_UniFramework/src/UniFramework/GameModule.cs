using UniFramework.Utils;

namespace UniFramework
{
	/// <summary>
	/// 游戏模块入口
	/// Static shortcuts to the framework modules. UI is the SingleInstance&lt;UIModule&gt; object
	/// itself; Resource and Audio come from ModuleSystem, made on first use.
	/// </summary>
	public static class GameModule
	{
		/// <summary>
		/// 界面模块
		/// </summary>
		public static IUIModule UI => SingleInstance<UIModule>.Instance;

		/// <summary>
		/// 资源模块
		/// </summary>
		public static IResourceModule Resource => ModuleSystem.GetModule<IResourceModule>();

		/// <summary>
		/// 音频模块
		/// </summary>
		public static IAudioModule Audio => ModuleSystem.GetModule<IAudioModule>();
	}
}
