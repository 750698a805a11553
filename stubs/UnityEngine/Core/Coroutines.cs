// Stand-in for Unity's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitUntil, ...; UnityEngine core module), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { Frame, Seconds, EndOfFrame, FixedUpdate, Coroutine, AsyncOperation }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal Coroutine m_WaitCoroutine;
        internal AsyncOperation m_WaitOperation;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Waits while keepWaiting is true, checked once a frame with the other coroutines.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>Waits in unscaled (real) time; the stand-in's real time is simulated too.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + waitTime;
                if (Time.s_Unscaled + 1e-6 < m_Until) return true;
                m_Until = -1;
                return false;
            }
        }
        public override void Reset() { m_Until = -1; }
    }

    /// <summary>The coroutine scheduler driven by EngineLoop's frame phases.</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            owner.m_Coroutines.Add(co);
            s_All.Add(co);
            Step(co);
            return co;
        }

        public static void Stop(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_Owner?.m_Coroutines.Remove(co);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in owner.m_Coroutines.ToArray()) Stop(co);
        }

        public static void Clear()
        {
            foreach (var co in s_All.ToArray()) Stop(co);
            s_All.Clear();
        }

        /// <summary>Runs the coroutine until its next yield, and records what it waits for.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_Done) return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                co.m_WaitFrame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.WaitKind.Seconds;
                        co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _: co.m_Wait = Coroutine.WaitKind.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.m_Wait = Coroutine.WaitKind.FixedUpdate; return;
                    case Coroutine c:
                        co.m_Wait = Coroutine.WaitKind.Coroutine;
                        co.m_WaitCoroutine = c;
                        return;
                    case AsyncOperation op:
                        co.m_Wait = Coroutine.WaitKind.AsyncOperation;
                        co.m_WaitOperation = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = Coroutine.WaitKind.Frame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            Stop(co);
            foreach (var waiter in s_All.ToArray())
                if (!waiter.m_Done && waiter.m_Wait == Coroutine.WaitKind.Coroutine && ReferenceEquals(waiter.m_WaitCoroutine, co)
                    && waiter.m_WaitFrame < Time.frameCount)
                {
                    waiter.m_WaitCoroutine = null;
                    Step(waiter);
                }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.m_WaitFrame >= Time.frameCount) return false;
            switch (co.m_Wait)
            {
                case Coroutine.WaitKind.Frame: return true;
                case Coroutine.WaitKind.Seconds: return Time.s_Time + 1e-6 >= co.m_WaitUntil;
                case Coroutine.WaitKind.Coroutine: return co.m_WaitCoroutine == null || co.m_WaitCoroutine.m_Done;
                case Coroutine.WaitKind.AsyncOperation: return co.m_WaitOperation.isDone;
                default: return false;
            }
        }

        /// <summary>The per-frame pass (after Update): resumes coroutines whose wait is over.</summary>
        public static void RunUpdatePhase() => Run(co => Ready(co));

        public static void RunEndOfFrame() => Run(co => co.m_Wait == Coroutine.WaitKind.EndOfFrame);

        public static void RunFixed() => Run(co => co.m_Wait == Coroutine.WaitKind.FixedUpdate);

        private static void Run(Func<Coroutine, bool> ready)
        {
            foreach (var co in s_All.ToArray())
            {
                if (co.m_Done || !ready(co)) continue;
                if (!Object.IsAlive(co.m_Owner)) { Stop(co); continue; }
                Step(co);
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }
}
