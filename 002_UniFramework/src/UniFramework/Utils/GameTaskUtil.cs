/*
 * Runs timed callbacks and main-thread actions from one scene singleton's Update. AddTask converts
 * a delay to milliseconds, assigns a fresh id and parks the task in a pending list. Each Update
 * moves pending tasks into the active list, drops tasks flagged by DeleteTask, drains the
 * main-thread queue, then fires every active task whose due time (Time.time in milliseconds) has
 * passed. Repeating tasks are rescheduled from their previous due time, and finished tasks give
 * their id back for reuse.
 */
using System;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Utils;

namespace UniFramework.Utils
{
    public class GameTaskUtil : SingleMonoInstance<GameTaskUtil>
    {
        /// <summary>
        /// Last id handed out; GetTid advances it and wraps it back to 1.
        /// </summary>
        private int m_Tid;
        private readonly List<PeTimeTask> m_NormalTaskList = new List<PeTimeTask>();
        /// <summary>
        /// New tasks wait here until the start of the next Update, so m_NormalTaskList only grows
        /// at that point, not while DoTheTask is walking it.
        /// </summary>
        private readonly List<PeTimeTask> m_TMPTaskList = new List<PeTimeTask>();
        
        /// <summary>
        /// Ids held by live tasks; GetTid skips these after the counter wraps.
        /// </summary>
        private readonly List<int> m_TidList = new List<int>();
        /// <summary>
        /// 提供给主线程执行的任务队列
        /// </summary>
        private readonly Queue<Action> m_MainThreadTask = new Queue<Action>();
        
        
        protected override void DoAwake()
        {
        }
        private void Update()
        {
            // A task added and deleted in the same frame is moved first and then dropped right
            // away, before DoTheTask could fire it.
            AddTempToOfficeList();
            RemoveDisPoseTask();
            DoTheTask();
        }
        private void AddTaskToTempList(PeTimeTask task)
        {
            this.m_TMPTaskList.Add(task);
        }

        private void AddTempToOfficeList()
        {
            if (CommonUtils.IsNullOrEmpty(m_TMPTaskList))
                return;
            foreach (var task in m_TMPTaskList)
            {
                m_NormalTaskList.Add(task);
            }

            m_TMPTaskList.Clear();
        }
        private void DoTheTask()
        {
            // Actions queued during draining, even from inside another action, run in this same
            // loop before any timed task.
            while (this.m_MainThreadTask.Count > 0)
            {
                this.m_MainThreadTask.Dequeue()?.Invoke();
            }

            // Walks backwards so RemoveAt(i) shifts only entries already visited.
            for (var i = m_NormalTaskList.Count - 1; i >= 0; i--)
            {
                var task = m_NormalTaskList[i];
                // Due once Time.time*1000 reaches destTime. Added at 10 s with a 2000 ms delay,
                // destTime is 12000, so the task first fires on the first frame at or after 12 s.
                if (task.isDispose || (Time.time * 1000) < task.destTime)
                    continue;

                task.callBack?.Invoke();

                // A negative count never reaches 0, so the task repeats until deleted. A count of
                // 3 goes 2, 1, 0 and the task is removed after its third call. A count of 0 acts
                // like 1.
                if (task.count > 0)
                    task.count--;
                if (task.count == 0)
                {
                    RemoveTaskId(task.id);
                    m_NormalTaskList.RemoveAt(i);
                }
                else
                {
                    // The next due time builds on the last one, not on now: due at 12000 but run
                    // at 12050 with a 2000 delay gives 14000.
                    task.destTime += task.delay;
                }
            }
        }

        public static void RunInMainThread(Action callBack)
        {
            // Reading Instance creates the singleton if needed; the action runs in the next
            // Update.
            Instance.m_MainThreadTask.Enqueue(callBack);
        }
        /// <summary>
        /// 添加一个任务
        /// </summary>
        /// <param name="callBack">回调函数</param>
        /// <param name="delay">间隔</param>
        /// <param name="count">次数  -1代表永远执行 </param>
        /// <param name="timeUnit">时间类的分类 例如：秒, 毫秒</param>
        /// <returns>返回当前任务</returns>
        public static int AddTask(Action callBack, float delay = 1000f, int count = -1, PeTimeEnum timeUnit = PeTimeEnum.MILLISECOND)
        {
            return Instance.AddTimeTask(callBack, delay, count, timeUnit);
        }
        
        /// <summary>
        /// 添加一个任务
        /// </summary>
        /// <returns></returns>
        public int AddTimeTask(Action callBack, float delay = 1000f, int count = -1, PeTimeEnum timeUnit = PeTimeEnum.MILLISECOND)
        {
            // Converts delay to milliseconds, so 2 with SECOND gives 2000. RIGHT_NOW keeps the
            // value as given, and an unknown unit only logs, also leaving it unchanged.
            switch (timeUnit)
            {
                case PeTimeEnum.SECOND:
                    delay = delay * 1000f;
                    break;
                case PeTimeEnum.MINUTE:
                    delay = delay * 1000f * 60f;
                    break;
                case PeTimeEnum.HOUR:
                    delay = delay * 1000f * 60f * 60f;
                    break;
                case PeTimeEnum.DAY:
                    delay = delay * 1000f * 60f * 60f * 24f;
                    break;
                case PeTimeEnum.RIGHT_NOW:
                case PeTimeEnum.MILLISECOND:
                    break;
                default:
                    Console.WriteLine("Add Task TimeUnit Type Error...");
                    break;
            }

            int tid = GetTid();
            float destTime = Time.time * 1000f + delay;
            PeTimeTask task = new PeTimeTask(tid, destTime, callBack, count, delay);
            AddTaskToTempList(task);
            return tid;
        }
        /// <summary>
        /// 删除任务
        /// </summary>
        public static bool DeleteTask(int taskId)
        {
            // Only flags the task; it leaves its list at the next Update, and DoTheTask skips it
            // meanwhile. Returns false for an id that is not present.
            if (Instance == null)
                return false;
            for (var i = 0; i < Instance.m_NormalTaskList.Count; i++)
            {
                var task =  Instance.m_NormalTaskList[i];
                if (task.id != taskId)
                    continue;
                task.isDispose = true;
                return true;
            }
            for (var i = 0; i < Instance.m_TMPTaskList.Count; i++)
            {
                var task =  Instance.m_TMPTaskList[i];
                if (task.id != taskId)
                    continue;
                task.isDispose = true;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 移除已经删除了的任务
        /// </summary>
        private void RemoveDisPoseTask()
        {
            for (var i = 0; i < Instance.m_NormalTaskList.Count; i++)
            {
                var task =  Instance.m_NormalTaskList[i];
                if (!task.isDispose)
                    continue;
                Instance.m_NormalTaskList.RemoveAt(i);
                Instance.m_TidList.Remove(task.id);
            }
            for (var i = 0; i < Instance.m_TMPTaskList.Count; i++)
            {
                var task =  Instance.m_TMPTaskList[i];
                if (!task.isDispose)
                    continue;
                Instance.m_TMPTaskList.RemoveAt(i);
                Instance.m_TidList.Remove(task.id);
            }
        }

        /// <summary>
        /// The replacement is built before searching, timed from now, with count defaulting to 1.
        /// The pending list is searched first, then the active list, and the new task takes the old
        /// id and list slot. If no task has that id, the replacement is discarded.
        /// </summary>
        public bool ReplaceTask(int taskId, Action callBack, float delay, int count = 1, PeTimeEnum timeUnit = PeTimeEnum.MILLISECOND)
        {
            switch (timeUnit)
            {
                case PeTimeEnum.SECOND:
                    delay = delay * 1000f;
                    break;
                case PeTimeEnum.MINUTE:
                    delay = delay * 1000f * 60f;
                    break;
                case PeTimeEnum.HOUR:
                    delay = delay * 1000f * 60f * 60f;
                    break;
                case PeTimeEnum.DAY:
                    delay = delay * 1000f * 60f * 60f * 24f;
                    break;
                case PeTimeEnum.MILLISECOND:
                    break;
                default:
                    Console.WriteLine("Add Task TimeUnit Type Error...");
                    break;
            }
            float destTime = Time.time * 1000f + delay;
            var peTimeTask = new PeTimeTask(taskId, destTime, callBack, count, delay);

            var isRep = false;
            PeTimeTask oldTask = null;

            IterateTempTaskList(task =>
            {
                if (task.id != taskId)
                    return;
                isRep = true;
                oldTask = task;
            });
            if (isRep)
                m_TMPTaskList[m_TMPTaskList.IndexOf(oldTask)] = peTimeTask;

            if (!isRep)
            {
                IterateNormalTaskList(task =>
                {
                    if (task.id != taskId)
                        return;
                    isRep = true;
                    oldTask = task;
                });
                if (isRep)
                    m_NormalTaskList[m_NormalTaskList.IndexOf(oldTask)] = peTimeTask;
            }

            // The new task takes the found one's place; returns whether a task with taskId exists.
            return isRep;
        }
        /// <summary>
        /// Called when a task has used up its runs, so GetTid may hand its id out again.
        /// </summary>
        private void RemoveTaskId(int taskId)
        {
            if (m_TidList.Contains(taskId))
            {
                m_TidList.Remove(taskId);
            }
        }
        
        private void IterateTempTaskList(Action<PeTimeTask> action)
        {
            if (CommonUtils.IsNullOrEmpty(m_TMPTaskList))
                return;
            foreach (var task in m_TMPTaskList)
            {
                action.Invoke(task);
            }
        }
        private void IterateNormalTaskList(Action<PeTimeTask> action)
        {
            if (CommonUtils.IsNullOrEmpty(m_NormalTaskList))
                return;
            foreach (var task in m_NormalTaskList)
            {
                action.Invoke(task);
            }
        }
        
        private int GetTid()
        {
            m_Tid++;
            // Wraps before int.MaxValue is handed out: after int.MaxValue-1 the next id is 1, or 2
            // if 1 is still live.
            if (m_Tid == int.MaxValue)
            {
                m_Tid = 1;
            }
            if (m_TidList.Contains(m_Tid))
                return GetTid();
            m_TidList.Add(m_Tid);
            return m_Tid;
        }
    }
}
