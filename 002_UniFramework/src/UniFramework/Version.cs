using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 版本号
	/// </summary>
	public static class Version
	{
		/// <summary>
		/// 游戏版本号 (the application's version, as the player reports it)
		/// </summary>
		public static string GameVersion => Application.version;
	}
}
