// Stand-in for UniTask's static factory (Cysharp.Threading.Tasks.UniTask): frame waits, time waits on the simulated Time, WhenAll and delegate adapters.
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks.Internal;
using UnityEngine;
using UnityEngine.Events;

namespace Cysharp.Threading.Tasks
{
    public enum DelayType { DeltaTime, UnscaledDeltaTime, Realtime }

    public readonly partial struct UniTask
    {
        public static readonly UniTask CompletedTask = default;

        public static UniTask<T> FromResult<T>(T value) => new UniTask<T>(value);

        public static UniTask FromException(Exception e)
        {
            var p = new Promise();
            p.TrySetException(e);
            return new UniTask(p);
        }

        public static UniTask FromCanceled(CancellationToken token = default)
        {
            var p = new Promise();
            p.TrySetCanceled(token);
            return new UniTask(p);
        }

        /// <summary>Completes only when the token is canceled.</summary>
        public static UniTask Never(CancellationToken cancellationToken = default)
        {
            var p = new Promise();
            // UniTask cancels this task inside the token's callback; here the cancel is posted and
            // lands on the next Update pass.
            if (cancellationToken.CanBeCanceled) cancellationToken.Register(() => LoopRunner.Post(LoopPhase.Update, () => p.TrySetCanceled(cancellationToken)));
            return new UniTask(p);
        }

        /// <summary>Runs a wait in the loop: check returns true when done; cancellation is checked each pass.</summary>
        internal static UniTask Wait(PlayerLoopTiming timing, CancellationToken ct, Func<bool> done, bool checkNow = false)
        {
            if (ct.IsCancellationRequested) return FromCanceled(ct);
            if (checkNow && done()) return CompletedTask;
            var p = new Promise();
            LoopRunner.Add(timing, () =>
            {
                if (ct.IsCancellationRequested) { p.TrySetCanceled(ct); return false; }
                bool finished;
                try { finished = done(); }
                catch (Exception e) { p.TrySetException(e); return false; }
                if (!finished) return true;
                p.TrySetResult();
                return false;
            });
            return new UniTask(p);
        }

        /// <summary>Resumes on the next frame's pass of the timing.</summary>
        public static UniTask Yield(PlayerLoopTiming timing = PlayerLoopTiming.Update) => DelayFrame(1, timing);

        /// <summary>
        /// UniTask's Yield continues at the next run of the timing, which can come later in the
        /// same frame; each Yield here waits for a new frame.
        /// </summary>
        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken) => DelayFrame(1, timing, cancellationToken);

        public static UniTask Yield(CancellationToken cancellationToken) => DelayFrame(1, PlayerLoopTiming.Update, cancellationToken);

        public static UniTask NextFrame(PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            DelayFrame(1, timing, cancellationToken);

        public static UniTask NextFrame(CancellationToken cancellationToken) => DelayFrame(1, PlayerLoopTiming.Update, cancellationToken);

        public static UniTask DelayFrame(int delayFrameCount, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (delayFrameCount < 0) throw new ArgumentOutOfRangeException(nameof(delayFrameCount));
            int target = LoopRunner.Frame + Math.Max(1, delayFrameCount);
            return Wait(delayTiming, cancellationToken, () => LoopRunner.Frame >= target);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        public static UniTask Delay(int millisecondsDelay, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), delayType, delayTiming, cancellationToken);

        /// <summary>Waits on the simulated clock (Time.time, or Time.unscaledTime when the time scale is ignored); never before the next frame.</summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default)
        {
            if (delayTimeSpan < TimeSpan.Zero) throw new ArgumentOutOfRangeException(nameof(delayTimeSpan));
            // UniTask times DelayType.Realtime with a stopwatch; here it reads Time.unscaledTime
            // as UnscaledDeltaTime does, so it follows the simulated clock.
            bool scaled = delayType == DelayType.DeltaTime;
            float seconds = (float)delayTimeSpan.TotalSeconds;
            float start = scaled ? Time.time : Time.unscaledTime;
            int firstFrame = LoopRunner.Frame + 1;
            return Wait(delayTiming, cancellationToken, () =>
                LoopRunner.Frame >= firstFrame && (scaled ? Time.time : Time.unscaledTime) - start >= seconds - 1e-4f);
        }

        public static UniTask WaitForSeconds(float duration, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromSeconds(duration), ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        public static UniTask WaitForSeconds(int duration, bool ignoreTimeScale = false, PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            WaitForSeconds((float)duration, ignoreTimeScale, delayTiming, cancellationToken);

        /// <summary>Completes at once when the predicate already holds, else on the first pass where it does.</summary>
        public static UniTask WaitUntil(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Wait(timing, cancellationToken, predicate, checkNow: true);

        public static UniTask WaitWhile(Func<bool> predicate, PlayerLoopTiming timing = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Wait(timing, cancellationToken, () => !predicate(), checkNow: true);

        /// <summary>Continues on the main thread: at once when already there, else on the next Update pass.</summary>
        public static UniTask SwitchToMainThread(CancellationToken cancellationToken = default)
        {
            if (LoopRunner.OnMainThread) return CompletedTask;
            return Wait(PlayerLoopTiming.Update, cancellationToken, () => true);
        }

        public static UnityAction UnityAction(Func<UniTaskVoid> asyncAction) => () => asyncAction().Forget();

        public static Action Action(Func<UniTaskVoid> asyncAction) => () => asyncAction().Forget();

        public static async UniTask WhenAll(params UniTask[] tasks)
        {
            // UniTask's WhenAll fails with the first exception as soon as it happens; this one
            // awaits every task in order, then throws the single error, or an AggregateException
            // when two or more tasks failed.
            List<Exception> errors = null;
            foreach (var t in tasks)
            {
                try { await t; }
                catch (Exception e) { (errors ??= new List<Exception>()).Add(e); }
            }
            if (errors != null) throw errors.Count == 1 ? errors[0] : new AggregateException(errors);
        }

        public static UniTask WhenAll(IEnumerable<UniTask> tasks) => WhenAll(new List<UniTask>(tasks).ToArray());

        public static async UniTask<T[]> WhenAll<T>(params UniTask<T>[] tasks)
        {
            // Awaits in array order and stops at the first failing task met that way; UniTask
            // fails on whichever task throws first in time.
            var results = new T[tasks.Length];
            for (int i = 0; i < tasks.Length; i++) results[i] = await tasks[i];
            return results;
        }

        public static UniTask<T[]> WhenAll<T>(IEnumerable<UniTask<T>> tasks) => WhenAll(new List<UniTask<T>>(tasks).ToArray());

        public static async UniTask<(T1, T2)> WhenAll<T1, T2>(UniTask<T1> task1, UniTask<T2> task2)
        {
            var r1 = await task1;
            var r2 = await task2;
            return (r1, r2);
        }

        public static async UniTask<(T1, T2, T3)> WhenAll<T1, T2, T3>(UniTask<T1> task1, UniTask<T2> task2, UniTask<T3> task3)
        {
            var r1 = await task1;
            var r2 = await task2;
            var r3 = await task3;
            return (r1, r2, r3);
        }

        public static async UniTask<(T1, T2, T3, T4)> WhenAll<T1, T2, T3, T4>(UniTask<T1> task1, UniTask<T2> task2, UniTask<T3> task3, UniTask<T4> task4)
        {
            var r1 = await task1;
            var r2 = await task2;
            var r3 = await task3;
            var r4 = await task4;
            return (r1, r2, r3, r4);
        }
    }
}
