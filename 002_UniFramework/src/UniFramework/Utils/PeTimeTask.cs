/*
 * Mutable state of one scheduled callback; GameTaskUtil advances destTime and count and drops the
 * task when count reaches 0.
 */
using System;

namespace UniFramework.Utils
{
    public class PeTimeTask
    {
        public readonly int id;
        /// <summary>
        /// 触发时间
        /// </summary>
        public float destTime;
        /// <summary>
        /// 执行的函数
        /// </summary>
        public readonly Action callBack;
        /// <summary>
        /// 执行间隔
        /// </summary>
        public readonly float delay;
        /// <summary>
        /// 执行次数
        /// </summary>
        public int count;
        /// <summary>
        /// 是否被销毁
        /// </summary>
        public bool isDispose;

        /// <summary>
        /// destTime and delay are in milliseconds; a negative count means repeat until deleted.
        /// </summary>
        public PeTimeTask(int id, float destTime, Action callBack, int count, float delay)
        {
            this.destTime = destTime;
            this.count = count;
            this.delay = delay;
            this.callBack = callBack;
            this.id = id;
        }
    }
}
