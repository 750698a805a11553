/*
 * Component that raises OnDestroyed with itself when Unity destroys it. Listeners can tell
 * trackers apart through the settable key object.
 */
using UnityEngine;

namespace UniFramework
{
	/// <summary>
	/// 监听MonoBehaviour是否被销毁的跟踪器
	/// </summary>
	public class MonoTracker : MonoBehaviour
	{
		public delegate void DelegateDestroyed(MonoTracker tracker);

		public event DelegateDestroyed OnDestroyed;
		public object key { get; set; }

		private void OnDestroy()
		{
			// Without subscribers the event is null, so it is invoked only when someone is
			// listening.
			if (OnDestroyed != null)
				OnDestroyed(this);
		}
	}
}
