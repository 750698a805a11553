/*
 * Declares the timer module contract. AddTimer creates a timer from a callback, a time and loop
 * and unscaled flags, and returns an int id. Every other call addresses a timer by that id.
 */
namespace UniFramework
{
	public delegate void TimerHandler(object[] args);

	public interface ITimerModule
	{
		public int AddTimer(TimerHandler callback, float time, bool isLoop = false, bool isUnscaled = false, params object[] args);

		public void Stop(int timerId);
		public void Resume(int timerId);
		public bool IsRunning(int timerId);
		public float GetLeftTime(int timerId);

		public void Restart(int timerId);

		public void ResetTimer(int timerId, TimerHandler callback, float time, bool isLoop = false,
			bool isUnscaled = false);

		public void ResetTimer(int timerId, float time, bool isLoop, bool isUnscaled);

		public void RemoveTimer(int timerId);

		public void RemoveAllTimer();
	}
}
