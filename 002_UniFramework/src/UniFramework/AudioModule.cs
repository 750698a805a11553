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
}
