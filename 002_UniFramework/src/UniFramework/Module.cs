namespace UniFramework
{
	/// <summary>
	/// 游戏框架模块抽象类
	/// Modules are made by ModuleSystem the first time one is asked for. OnInit runs once, right
	/// after construction; Shutdown runs when ModuleSystem shuts down.
	/// </summary>
	public abstract class Module
	{
		/// <summary>
		/// 获取游戏框架模块优先级
		/// A higher priority is updated first and shut down last.
		/// </summary>
		public virtual int Priority => 0;

		/// <summary>
		/// 初始化游戏框架模块
		/// </summary>
		public abstract void OnInit();

		/// <summary>
		/// 关闭并清理游戏框架模块
		/// </summary>
		public abstract void Shutdown();
	}
}
