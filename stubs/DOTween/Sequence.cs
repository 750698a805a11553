// Stand-in for DOTween's Sequence (DG.Tweening.Sequence): tweens and callbacks placed on a timeline and played as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastAppendAt;
        private float lastTime = -1f;
        private int lastLoop = -1;

        internal Sequence() { ease = Ease.Linear; }

        internal override void Startup() { }

        internal override void Apply(int loopIndex, float e)
        {
            float time = e * duration;
            if (completedLoops != lastLoop) { lastLoop = completedLoops; lastTime = -1f; }
            foreach (var item in items)
            {
                if (item.tween != null)
                {
                    float local = time - item.at;
                    if (local < 0f && !item.tween.started) continue;
                    item.tween.GotoNested(Math.Min(Math.Max(local, 0f), item.tween.FullDuration));
                }
                else if (item.at > lastTime && item.at <= time) Fire(item.callback);
            }
            lastTime = time;
        }

        internal override void KillChildren()
        {
            foreach (var item in items) item.tween?.Kill();
        }

        internal Sequence InsertTween(float at, Tween t)
        {
            if (t == null || !t.active) return this;
            TweenManager.Remove(t);
            t.parent = this;
            t.playing = true;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal Sequence InsertCallbackAt(float at, TweenCallback cb)
        {
            items.Add(new Item { at = at, callback = cb });
            duration = Math.Max(duration, at);
            return this;
        }

        public Sequence Append(Tween t)
        {
            lastAppendAt = duration;
            return InsertTween(duration, t);
        }

        public Sequence Join(Tween t) => InsertTween(lastAppendAt, t);

        public Sequence Insert(float atPosition, Tween t) => InsertTween(atPosition, t);

        public Sequence Prepend(Tween t)
        {
            Shift(t.FullDuration);
            lastAppendAt = 0f;
            return InsertTween(0f, t);
        }

        public Sequence AppendInterval(float interval)
        {
            lastAppendAt = duration;
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            Shift(interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallbackAt(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback) => InsertCallbackAt(atPosition, callback);

        public Sequence PrependCallback(TweenCallback callback)
        {
            items.Insert(0, new Item { at = 0f, callback = callback });
            return this;
        }

        private void Shift(float by)
        {
            foreach (var item in items) item.at += by;
            duration += by;
            lastAppendAt += by;
        }
    }
}
