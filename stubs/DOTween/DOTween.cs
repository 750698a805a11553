// Stand-in for DOTween's static API (DG.Tweening.DOTween, DOVirtual): generic tweens, sequences, and kill/complete by target or id.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static float FLerp(float a, float b, float t) => a + (b - a) * t;
        internal static int ILerp(int a, int b, float t) => (int)Math.Round(a + (b - a) * (double)t);

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, FLerp, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new ValueTweener<int>(() => getter(), v => setter(v), endValue, duration, ILerp, (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(() => getter(), v => setter(v), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            new ValueTweener<Color>(() => getter(), v => setter(v), endValue, duration, Color.LerpUnclamped, (a, b) => a + b);

        private static bool Matches(Tween t, object targetOrId) =>
            Equals(t.target, targetOrId) || Equals(t.id, targetOrId);

        /// <summary>Kills the tweens whose target or id is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
                if (t.active && Matches(t, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
                if (t.active) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>
        /// withCallbacks is ignored here, so completing a Sequence takes the same path either way;
        /// in DOTween, true also fires the completed Sequence's internal callbacks.
        /// </summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in TweenManager.Snapshot())
                if (t.active && !t.complete && Matches(t, targetOrId)) { t.Complete(); n++; }
            return n;
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Vector3(Vector3 from, Vector3 to, float duration, TweenCallback<Vector3> onVirtualUpdate)
        {
            Vector3 v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }

        public static Tweener Color(Color from, Color to, float duration, TweenCallback<Color> onVirtualUpdate)
        {
            Color v = from;
            return DOTween.To(() => v, x => { v = x; onVirtualUpdate(x); }, to, duration);
        }
    }
}
