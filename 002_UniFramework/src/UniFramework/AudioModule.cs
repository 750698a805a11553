using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UniFramework
{
	public enum AudioType
	{
		Music = 0,
		Sound = 1,
		UISound = 2,
		/// <summary>
		/// Max is a count (3), not a playable type. Add new types before it so it stays equal to
		/// the count.
		/// </summary>
		Max = 3
	}

	public enum AudioAgentRuntimeState
	{
		None = 0,
		Loading = 1,
		Playing = 2,
		FadingOut = 3,
		End = 4
	}

	/// <summary>
	/// 音频组配置 (one entry of AudioSetting.audioGroupConfigs)
	/// </summary>
	[Serializable]
	public sealed class AudioGroupConfig
	{
		/// <summary>
		/// 音频组名称
		/// </summary>
		public string name;

		/// <summary>
		/// 音频类型
		/// </summary>
		public AudioType audioType = AudioType.Sound;

		/// <summary>
		/// 是否静音
		/// </summary>
		public bool mute;

		/// <summary>
		/// 音量 (0 to 1)
		/// </summary>
		[Range(0f, 1f)]
		public float volume = 1f;

		/// <summary>
		/// 同时播放的声音数量
		/// </summary>
		public int agentHelperCount = 1;
	}

	/// <summary>
	/// 音频模块: switches and volumes per audio type. There is no audio player in this
	/// framework; whoever plays sounds reads these settings.
	/// </summary>
	public interface IAudioModule
	{
		/// <summary>
		/// 音乐开关
		/// </summary>
		public bool MusicEnable { get; set; }

		/// <summary>
		/// 音效开关
		/// </summary>
		public bool SoundEnable { get; set; }

		/// <summary>
		/// UI音效开关
		/// </summary>
		public bool UISoundEnable { get; set; }

		/// <summary>
		/// 总音量 (0 to 1)
		/// </summary>
		public float Volume { get; set; }

		public bool GetEnable(AudioType type);

		public void SetEnable(AudioType type, bool enable);

		public float GetVolume(AudioType type);

		public void SetVolume(AudioType type, float volume);

		/// <summary>
		/// The volume a source of this type plays at: 0 when switched off, else its volume times
		/// the master volume.
		/// </summary>
		public float GetEffectiveVolume(AudioType type);
	}

	/// <summary>
	/// 音频模块
	/// Every type starts switched on at full volume.
	/// </summary>
	internal sealed class AudioModule : Module, IAudioModule
	{
		private readonly bool[] m_Enable = new bool[(int)AudioType.Max];
		private readonly float[] m_Volume = new float[(int)AudioType.Max];
		private float m_MasterVolume = 1f;

		public override void OnInit()
		{
			for (int i = 0; i < (int)AudioType.Max; i++)
			{
				m_Enable[i] = true;
				m_Volume[i] = 1f;
			}

			m_MasterVolume = 1f;
		}

		public override void Shutdown()
		{
		}

		public bool MusicEnable
		{
			get => GetEnable(AudioType.Music);
			set => SetEnable(AudioType.Music, value);
		}

		public bool SoundEnable
		{
			get => GetEnable(AudioType.Sound);
			set => SetEnable(AudioType.Sound, value);
		}

		public bool UISoundEnable
		{
			get => GetEnable(AudioType.UISound);
			set => SetEnable(AudioType.UISound, value);
		}

		public float Volume
		{
			get => m_MasterVolume;
			set => m_MasterVolume = Mathf.Clamp01(value);
		}

		public bool GetEnable(AudioType type)
		{
			return m_Enable[CheckType(type)];
		}

		public void SetEnable(AudioType type, bool enable)
		{
			m_Enable[CheckType(type)] = enable;
		}

		public float GetVolume(AudioType type)
		{
			return m_Volume[CheckType(type)];
		}

		public void SetVolume(AudioType type, float volume)
		{
			m_Volume[CheckType(type)] = Mathf.Clamp01(volume);
		}

		public float GetEffectiveVolume(AudioType type)
		{
			int index = CheckType(type);
			return m_Enable[index] ? m_Volume[index] * m_MasterVolume : 0f;
		}

		private static int CheckType(AudioType type)
		{
			int index = (int)type;
			if (index < 0 || index >= (int)AudioType.Max)
			{
				throw new GameFrameworkException($"Audio type {type} is invalid.");
			}

			return index;
		}
	}
}
