using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 音效音乐设置SO
	/// </summary>
	[CreateAssetMenu(menuName = "UniFramework/AudioSetting", fileName = "AudioSetting")]
	public class AudioSetting: ScriptableObject
	{
		/// <summary>
		/// 音频组设置
		/// </summary>
		public AudioGroupConfig[] audioGroupConfigs;
	}
}
