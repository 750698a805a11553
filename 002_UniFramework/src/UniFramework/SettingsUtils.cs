using System.IO;
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 框架设置工具
	/// </summary>
	public static class SettingsUtils
	{
		/// <summary>
		/// Folder under persistentDataPath that downloaded resources go to. The game has no
		/// resource server, so this is a local path.
		/// </summary>
		public const string ResDownloadFolder = "Download";

		/// <summary>
		/// 获取资源下载路径
		/// "" gives the folder itself; a file name gives that file in it.
		/// </summary>
		public static string GetResDownloadPath(string file)
		{
			string root = Path.Combine(Application.persistentDataPath, ResDownloadFolder);
			return string.IsNullOrEmpty(file) ? root : Path.Combine(root, file);
		}
	}
}
