/*
 * Serializable data holder for one timer entry; it has no logic, so timer scheduling code reads
 * and updates these fields.
 */
using System;
using UnityEngine;

namespace UniFramework
{
   
    [Serializable]
	internal class Timer
	{
		public int timerId;
		public float curTime;
		public float time;
		public TimerHandler Handler;
		public bool isLoop;
		public bool isNeedRemove;
		public bool isRunning;
        public bool isUnscaled;
		public object[] Args;
    }
}
