// Stand-in for UniTask's PlayerLoopTiming and its player-loop runner (Cysharp.Threading.Tasks), running on the stand-in EngineLoop's hooks.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming
    {
        Initialization, LastInitialization, EarlyUpdate, LastEarlyUpdate, FixedUpdate, LastFixedUpdate,
        PreUpdate, LastPreUpdate, Update, LastUpdate, PreLateUpdate, LastPreLateUpdate,
        PostLateUpdate, LastPostLateUpdate, TimeUpdate, LastTimeUpdate
    }
}

namespace Cysharp.Threading.Tasks.Internal
{
    /// <summary>Runs per-frame steps at a timing; a step returns true to be called again on the next pass.</summary>
    internal static class LoopRunner
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<LoopPhase, List<Func<bool>>> Lists = new Dictionary<LoopPhase, List<Func<bool>>>();
        private static bool installed;
        private static int frame;
        private static int mainThreadId = -1;

        /// <summary>Frames seen by the runner; it counts up at the start of every engine frame.</summary>
        public static int Frame => frame;

        /// <summary>
        /// UniTask compares against the main thread id it captures at start-up; here, until the
        /// first Initialization pass sets the id, every thread counts as the main one.
        /// </summary>
        public static bool OnMainThread => mainThreadId == -1 || Thread.CurrentThread.ManagedThreadId == mainThreadId;

        public static LoopPhase ToPhase(PlayerLoopTiming timing)
        {
            // UniTask runs each timing at its own place in the player loop; here each timing and
            // its Last twin share a phase, TimeUpdate joins Initialization, and Update, LastUpdate
            // or any other value fall to Update.
            switch (timing)
            {
                case PlayerLoopTiming.Initialization: case PlayerLoopTiming.LastInitialization:
                case PlayerLoopTiming.TimeUpdate: case PlayerLoopTiming.LastTimeUpdate:
                    return LoopPhase.Initialization;
                case PlayerLoopTiming.EarlyUpdate: case PlayerLoopTiming.LastEarlyUpdate: return LoopPhase.EarlyUpdate;
                case PlayerLoopTiming.FixedUpdate: case PlayerLoopTiming.LastFixedUpdate: return LoopPhase.FixedUpdate;
                case PlayerLoopTiming.PreUpdate: case PlayerLoopTiming.LastPreUpdate: return LoopPhase.PreUpdate;
                case PlayerLoopTiming.PreLateUpdate: case PlayerLoopTiming.LastPreLateUpdate: return LoopPhase.PreLateUpdate;
                case PlayerLoopTiming.PostLateUpdate: case PlayerLoopTiming.LastPostLateUpdate: return LoopPhase.PostLateUpdate;
                default: return LoopPhase.Update;
            }
        }

        public static void Add(PlayerLoopTiming timing, Func<bool> step) => Add(ToPhase(timing), step);

        public static void Add(LoopPhase phase, Func<bool> step)
        {
            lock (Gate)
            {
                Install();
                Lists[phase].Add(step);
            }
        }

        /// <summary>Runs an action once on the next pass of the phase (thread-safe).</summary>
        public static void Post(LoopPhase phase, Action action) => Add(phase, () => { action(); return false; });

        private static void Install()
        {
            if (installed) return;
            installed = true;
            EngineLoop.OnReset += () => { lock (Gate) foreach (var list in Lists.Values) list.Clear(); };
            foreach (LoopPhase phase in Enum.GetValues(typeof(LoopPhase)))
            {
                LoopPhase p = phase;
                Lists[p] = new List<Func<bool>>();
                if (p == LoopPhase.Initialization)
                    EngineLoop.AddHook(p, () => { frame++; mainThreadId = Thread.CurrentThread.ManagedThreadId; Run(p); });
                else
                    EngineLoop.AddHook(p, () => Run(p));
            }
        }

        private static void Run(LoopPhase phase)
        {
            List<Func<bool>> current;
            lock (Gate)
            {
                current = Lists[phase];
                if (current.Count == 0) return;
                Lists[phase] = new List<Func<bool>>();
            }
            var kept = new List<Func<bool>>();
            foreach (var step in current)
            {
                bool keep;
                try { keep = step(); }
                catch (Exception e) { Debug.LogException(e); keep = false; }
                if (keep) kept.Add(step);
            }
            lock (Gate)
            {
                kept.AddRange(Lists[phase]);
                Lists[phase] = kept;
            }
        }
    }
}
