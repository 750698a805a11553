// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions / DOTweenModuleUI): DO* tweens on Transform, RectTransform and Material.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// The fixed seed makes the shake keyframes come out the same on every run. DOTween draws
        /// them from UnityEngine.Random, so they differ between runs.
        /// </summary>
        private static readonly System.Random Rng = new System.Random(12345);

        private static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var t = new ValueTweener<T>(get, set, end, duration, lerp, add);
            t.target = target;
            return t;
        }

        private static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;
        private static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;

        // ---- Transform -------------------------------------------------------------------------------

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.position.x, v => { var p = target.position; p.x = Snap(v, snapping); target.position = p; }, endValue, duration, DOTween.FLerp, (a, b) => a + b);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Make(target, () => target.position.y, v => { var p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue, duration, DOTween.FLerp, (a, b) => a + b);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Rotates (world rotation) to the euler angles along the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            target.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        /// <summary>
        /// DORotate above goes through here, so its mode is ignored and it always turns the
        /// shortest way. In DOTween, FastBeyond360 turns through the full euler difference, and the
        /// Add modes rotate by the given angles in world or local axes.
        /// </summary>
        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Make(target, () => target.rotation, v => target.rotation = v, endValue, duration, Quaternion.SlerpUnclamped, (a, b) => a * b);

        /// <summary>Moves to the end position while jumping numJumps times jumpPower high (a sequence, as in DOTween).</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = default;
            int jumps = Math.Max(1, numJumps);
            var jump = new CustomTweener(duration, () => start = target.position, e =>
            {
                Vector3 p = Vector3.LerpUnclamped(start, endValue, e);
                float f = e * jumps - (float)Math.Floor(e * jumps);
                if (e >= 1f) f = 0f;
                p.y += jumpPower * 4f * f * (1f - f);
                target.position = Snap(p, snapping);
            });
            jump.ease = Ease.Linear;
            var seq = DOTween.Sequence().Append(jump);
            seq.target = target;
            return seq;
        }

        /// <summary>Moves along the waypoints from the current position at constant speed (CatmullRom curves or straight lines).</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var samples = new List<Vector3>();
            var lengths = new List<float>();
            var t = new CustomTweener(duration, () =>
            {
                var points = new List<Vector3> { target.position };
                points.AddRange(path);
                BuildPath(points, pathType, Math.Max(1, resolution), samples, lengths);
            }, e => target.position = PointAt(samples, lengths, e));
            t.target = target;
            return t;
        }

        private static void BuildPath(List<Vector3> pts, PathType type, int resolution, List<Vector3> samples, List<float> lengths)
        {
            samples.Clear();
            samples.Add(pts[0]);
            for (int i = 0; i < pts.Count - 1; i++)
            {
                // CubicBezier is drawn as straight lines here, with every point a waypoint.
                // DOTween reads CubicBezier waypoints in threes: the end point and then its two
                // control points.
                if (type != PathType.CatmullRom) { samples.Add(pts[i + 1]); continue; }
                Vector3 p0 = pts[Math.Max(0, i - 1)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(pts.Count - 1, i + 2)];
                for (int s = 1; s <= resolution; s++)
                {
                    float u = s / (float)resolution, u2 = u * u, u3 = u2 * u;
                    samples.Add(0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3));
                }
            }
            lengths.Clear();
            float total = 0f;
            lengths.Add(0f);
            for (int i = 1; i < samples.Count; i++) { total += (samples[i] - samples[i - 1]).magnitude; lengths.Add(total); }
        }

        private static Vector3 PointAt(List<Vector3> samples, List<float> lengths, float e)
        {
            if (samples.Count == 1) return samples[0];
            float total = lengths[lengths.Count - 1];
            if (total <= 0f) return samples[samples.Count - 1];
            float d = e * total;
            if (d <= 0f) return Vector3.LerpUnclamped(samples[0], samples[1], d / Math.Max(1e-6f, lengths[1]));
            for (int i = 1; i < samples.Count; i++)
                if (d <= lengths[i] || i == samples.Count - 1)
                {
                    float seg = lengths[i] - lengths[i - 1];
                    return Vector3.LerpUnclamped(samples[i - 1], samples[i], seg <= 0f ? 1f : (d - lengths[i - 1]) / seg);
                }
            return samples[samples.Count - 1];
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            Vector3 origin = default;
            Vector3[] offsets = null;
            var t = new CustomTweener(duration, () =>
            {
                origin = target.localPosition;
                offsets = ShakeOffsets(duration, strength, vibrato, randomness, fadeOut, randomnessMode);
            }, e => target.localPosition = Snap(origin + OffsetAt(offsets, e), snapping));
            t.ease = Ease.Linear;
            t.target = target;
            return t;
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full) =>
            target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut, randomnessMode);

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            Quaternion origin = Quaternion.identity;
            Vector3[] offsets = null;
            var t = new CustomTweener(duration, () =>
            {
                origin = target.localRotation;
                offsets = ShakeOffsets(duration, strength, vibrato, randomness, fadeOut, randomnessMode);
            }, e => target.localRotation = origin * Quaternion.Euler(OffsetAt(offsets, e)));
            t.ease = Ease.Linear;
            t.target = target;
            return t;
        }

        /// <summary>Shake keyframes: vibrato per second, each a direction turned up to randomness degrees from the last, fading out, ending at zero.</summary>
        private static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut, ShakeRandomnessMode mode)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            var keys = new Vector3[count + 1];
            double angle = Rng.NextDouble() * 360.0;
            for (int i = 0; i < count; i++)
            {
                float fade = fadeOut ? 1f - i / (float)count : 1f;
                if (mode == ShakeRandomnessMode.Harmonic) angle += 180.0 + (Rng.NextDouble() * 2 - 1) * randomness * 0.25;
                else angle += 180.0 + (Rng.NextDouble() * 2 - 1) * randomness;
                double rad = angle * Math.PI / 180.0, tilt = (Rng.NextDouble() * 2 - 1) * Math.PI / 2;
                var dir = new Vector3((float)(Math.Cos(rad) * Math.Cos(tilt)), (float)(Math.Sin(rad) * Math.Cos(tilt)), (float)Math.Sin(tilt));
                keys[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * fade;
            }
            keys[count] = Vector3.zero;
            return keys;
        }

        private static Vector3 OffsetAt(Vector3[] keys, float e)
        {
            if (keys == null || e >= 1f) return Vector3.zero;
            float pos = Math.Max(0f, e) * (keys.Length - 1);
            int i = (int)pos;
            Vector3 from = i == 0 ? Vector3.zero : keys[i - 1];
            return Vector3.LerpUnclamped(from, keys[i], pos - i);
        }

        /// <summary>Kills the tweens targeting this component (completing them first when asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // ---- RectTransform -------------------------------------------------------------------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            Make(target, () => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v,
                endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b);

        // ---- Material --------------------------------------------------------------------------------

        public static Tweener DOColor(this Material target, Color endValue, float duration) =>
            Make(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped, (a, b) => a + b);

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) =>
            Make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, DOTween.FLerp, (a, b) => a + b);

        public static Tweener DOFloat(this Material target, float endValue, int propertyID, float duration) =>
            Make(target, () => target.GetFloat(propertyID), v => target.SetFloat(propertyID, v), endValue, duration, DOTween.FLerp, (a, b) => a + b);

        /// <summary>Adds its change each frame to the colour property, so several blendable tweens on it combine.</summary>
        public static Tweener DOBlendableColor(this Material target, Color endValue, string property, float duration)
        {
            Color start = default, last = default;
            var t = new CustomTweener(duration, () => { start = target.GetColor(property); last = start; }, e =>
            {
                Color now = Color.LerpUnclamped(start, endValue, e);
                target.SetColor(property, target.GetColor(property) + (now - last));
                last = now;
            });
            t.target = target;
            return t;
        }
    }
}
