/*
 * Exposes scene-held audio and hot-update setting assets through static accessors; the Settings
 * instance is found by scene search on first access and cached.
 */
using UnityEngine;

namespace UniFramework
{
	public class Settings : MonoBehaviour
	{
		private static Settings _instance;
		public static Settings Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindFirstObjectByType<Settings>();
				}

				return _instance;
			}
		}

		[SerializeField] private AudioSetting audioSetting;

		/// <summary>
		/// 声音设置
		/// </summary>
		public static AudioSetting AudioSetting => Instance.audioSetting;
		[SerializeField] private UpdateSetting updateSetting;
		/// <summary>
		/// 热更新设置
		/// </summary>
		public static UpdateSetting UpdateSetting => Instance.updateSetting;
	}
}
