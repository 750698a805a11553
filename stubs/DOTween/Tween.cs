// Stand-in for DOTween's tween model (DG.Tweening.Tween, Tweener): timing, delay, loops, eases, callbacks; driven each frame by TweenManager on the EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve customEase;
        internal float overshoot = 1.70158f, period;
        internal bool autoKill = true, isIndependentUpdate, isRelative;
        internal bool active = true, playing = true, started, startCalled, complete;
        internal Sequence parent;
        private List<Action> finishedListeners;

        public object target;
        public object id;
        public TweenCallback onComplete, onUpdate, onKill, onStart, onStepComplete, onPlay, onPause, onRewind;

        internal Tween() { TweenManager.Add(this); }

        /// <summary>Length with delay and all loops (infinite loops count once).</summary>
        internal float FullDuration => delay + duration * Math.Max(1, loops);

        /// <summary>Reads start values (first time the tween plays).</summary>
        internal abstract void Startup();

        /// <summary>Sets the driven value for loop number loopIndex at eased progress e.</summary>
        internal abstract void Apply(int loopIndex, float e);

        internal float EaseAt(float t)
        {
            if (ease == Ease.INTERNAL_Custom && customEase != null) return customEase.Evaluate(t);
            return EaseCurves.Evaluate(ease == Ease.Unset ? Ease.OutQuad : ease, t, overshoot, period);
        }

        /// <summary>Advances by dt seconds of play (delay first).</summary>
        internal void Advance(float dt)
        {
            if (!active || !playing || complete) return;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(position + dt);
        }

        /// <summary>Time inside a sequence (delay included), as the parent sequence plays.</summary>
        internal void GotoNested(float local)
        {
            if (!active) return;
            elapsedDelay = Math.Min(Math.Max(local, 0f), delay);
            if (local < delay && !started) return;
            Goto(Math.Max(0f, local - delay));
        }

        /// <summary>Moves to a play position (0..duration*loops), firing start, step, update and complete callbacks.</summary>
        internal void Goto(float pos)
        {
            if (!started) { started = true; Startup(); }
            if (!startCalled) { startCalled = true; Fire(onStart); Fire(onPlay); }
            bool finite = loops >= 0;
            float full = duration * (finite ? loops : 1);
            bool done = finite && pos >= full - 1e-4f;
            if (done) pos = full;
            position = pos;

            int loop; float t;
            if (duration <= 0f) { loop = finite ? Math.Max(0, loops - 1) : 0; t = 1f; done = finite; }
            else if (done) { loop = loops - 1; t = 1f; }
            else
            {
                loop = (int)(pos / duration);
                t = (pos - loop * duration) / duration;
            }
            if (loop < completedLoops) completedLoops = loop;
            while (completedLoops < loop) { completedLoops++; Fire(onStepComplete); }
            // With infinite loops the position folds back into the first loop and completedLoops
            // resets. Yoyo therefore reverses only on the frame that wraps, and Incremental never
            // adds up. DOTween keeps alternating and adding across infinite loops.
            if (!finite && loop > 0) { position -= loop * duration; completedLoops = 0; }
            if (!active) return;

            float linear = loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - t : t;
            Apply(loopType == LoopType.Incremental ? loop : 0, EaseAt(linear));
            Fire(onUpdate);
            if (done && !complete)
            {
                complete = true;
                playing = false;
                completedLoops = loops;
                Fire(onStepComplete);
                Fire(onComplete);
                NotifyFinished();
                if (autoKill && parent == null) Kill();
            }
            else if (!done) complete = false;
        }

        internal void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void OnFinished(Action listener)
        {
            if (!active || complete) { listener(); return; }
            (finishedListeners ??= new List<Action>()).Add(listener);
        }

        private void NotifyFinished()
        {
            var list = finishedListeners;
            finishedListeners = null;
            if (list != null) foreach (var l in list) l();
        }

        // ---- control (DOTween's TweenExtensions) ----------------------------------------------------

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete && loops >= 0) Complete();
            if (!active) return;
            active = false;
            playing = false;
            KillChildren();
            Fire(onKill);
            NotifyFinished();
            TweenManager.Remove(this);
        }

        internal virtual void KillChildren() { }

        /// <summary>Jumps to the end (not for infinite loops) and completes.</summary>
        public void Complete()
        {
            if (!active || complete || loops < 0) return;
            elapsedDelay = delay;
            Goto(duration * loops);
        }

        /// <summary>
        /// withCallbacks is ignored, so sequence callbacks passed on the way to the end fire either
        /// way. DOTween skips them when it is false.
        /// </summary>
        public void Complete(bool withCallbacks) => Complete();

        public void Pause() { if (active && playing) { playing = false; Fire(onPause); } }

        public void Play() { if (active && !playing && !complete) { playing = true; Fire(onPlay); } }

        public void PlayForward() => Play();

        public void TogglePause() { if (playing) Pause(); else Play(); }

        public void Restart(bool includeDelay = true)
        {
            if (!active) return;
            Rewind(includeDelay);
            playing = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            if (includeDelay) elapsedDelay = 0f;
            complete = false;
            completedLoops = 0;
            position = 0f;
            if (started) { Apply(0, EaseAt(0f)); Fire(onRewind); }
            playing = false;
        }

        public bool IsActive() => active;
        public bool IsPlaying() => active && playing;
        public bool IsComplete() => complete;
        /// <summary>
        /// With infinite loops this gives one loop's length. DOTween returns infinity when
        /// includeLoops is true.
        /// </summary>
        public float Duration(bool includeLoops = true) => includeLoops ? duration * Math.Max(1, loops) : duration;
        /// <summary>
        /// includeLoops is ignored: with finite loops this is always the play time across all
        /// loops, without delay. DOTween's Elapsed(false) gives only the time inside the current
        /// loop.
        /// </summary>
        public float Elapsed(bool includeLoops = true) => position;

        /// <summary>Yield it in a coroutine: waits while the tween is alive and not complete.</summary>
        public IEnumerator WaitForCompletion()
        {
            while (active && !complete) yield return null;
        }

        public Task AsyncWaitForCompletion()
        {
            var tcs = new TaskCompletionSource<bool>();
            OnFinished(() => tcs.TrySetResult(true));
            return tcs.Task;
        }
    }

    /// <summary>A tween that drives one value.</summary>
    public abstract class Tweener : Tween
    {
        /// <summary>Turns the tween into a From tween: it jumps to the end value (or current + end when relative) and plays back to the current value.</summary>
        internal abstract void MakeFrom(bool relative);
    }

    /// <summary>A tween from a start to an end value read/written through getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private T start, end;

        public ValueTweener(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
        }

        internal override void Startup()
        {
            start = getter();
            if (isRelative && add != null) end = add(start, end);
        }

        internal override void Apply(int loopIndex, float e)
        {
            T s = start, f = end;
            if (loopIndex > 0) { s = lerp(start, end, loopIndex); f = lerp(start, end, loopIndex + 1); }
            setter(lerp(s, f, e));
        }

        internal override void MakeFrom(bool relative)
        {
            T current = getter();
            T from = relative && add != null ? add(current, end) : end;
            start = from;
            end = current;
            started = true;
            setter(from);
        }
    }

    /// <summary>A tween whose value at eased progress comes from a function (paths, shakes, jumps), set up when it starts.</summary>
    internal sealed class CustomTweener : Tweener
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        public CustomTweener(float duration, Action startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();
        internal override void Apply(int loopIndex, float e) => apply(e);
        internal override void MakeFrom(bool relative) { }
    }

    /// <summary>Runs the root tweens on the EngineLoop's Update hook with the simulated Time.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> Roots = new List<Tween>();
        private static bool installed;

        public static void Add(Tween t)
        {
            if (!installed)
            {
                installed = true;
                EngineLoop.AddHook(LoopPhase.Update, Update);
                EngineLoop.OnReset += () => { foreach (var r in Snapshot()) r.active = false; Roots.Clear(); };
            }
            Roots.Add(t);
        }

        public static void Remove(Tween t) => Roots.Remove(t);

        public static List<Tween> Snapshot() => new List<Tween>(Roots);

        private static void Update()
        {
            foreach (var t in Snapshot())
            {
                if (!t.active || t.parent != null) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.Kill(); continue; }
                try { t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Kill();
                }
            }
        }
    }
}
