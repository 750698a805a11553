// Stand-in for DOTween's ease equations (DG.Tweening.Ease): Penner's curves, plus flash eases where overshoot is the flash count.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        private const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        /// <summary>Eased progress for a linear progress t in 0..1 (may leave 0..1 for back/elastic).</summary>
        public static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1f; return u * u * u * u * u + 1f; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1 - u * u); }
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
                // The elastic eases use only period and ignore overshoot, which acts as amplitude
                // 1. In DOTween, an overshoot of 1 or more is the amplitude and scales the wave.
                case Ease.InElastic: return 1f - Elastic(1f - t, period > 0 ? period : 0.3f);
                case Ease.OutElastic: return Elastic(t, period > 0 ? period : 0.3f);
                case Ease.InOutElastic:
                    return t < 0.5f ? 0.5f * (1f - Elastic(1f - 2f * t, period > 0 ? period : 0.45f)) : 0.5f + 0.5f * Elastic(2f * t - 1f, period > 0 ? period : 0.45f);
                case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((overshoot + 1f) * u + overshoot) + 1f; }
                case Ease.InOutBack:
                {
                    float s = overshoot * 1.525f;
                    if (t < 0.5f) { float u = 2f * t; return 0.5f * u * u * ((s + 1f) * u - s); }
                    float v = 2f * t - 2f;
                    return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
                }
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * t)) : 0.5f + 0.5f * Bounce(2f * t - 1f);
                // Here the flash count is cut to an odd number and period is not used, so a flash
                // always ends at the end value. In DOTween, an even overshoot ends at the start
                // value, and period from -1 to 1 sets how strongly each flash eases.
                case Ease.Flash: return Flash(t, overshoot, Ease.Linear);
                case Ease.InFlash: return Flash(t, overshoot, Ease.InQuad);
                case Ease.OutFlash: return Flash(t, overshoot, Ease.OutQuad);
                case Ease.InOutFlash: return Flash(t, overshoot, Ease.InOutQuad);
                case Ease.INTERNAL_Zero: return 1f;
                // INTERNAL_Custom also lands here as OutQuad, since no custom curve or function is
                // held. DOTween evaluates the tween's custom ease for it.
                default: return -t * (t - 2f);
            }
        }

        private static float Elastic(float t, float p)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4f) * TwoPi / p)) + 1f;
        }

        private static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        /// <summary>The value flashes between start and end an odd number of times (the overshoot rounded down to odd), ending at the end; each flash follows the base curve.</summary>
        private static float Flash(float t, float overshoot, Ease shape)
        {
            int flashes = Math.Max(1, (int)overshoot);
            if (flashes % 2 == 0) flashes -= 1;
            if (t >= 1f) return 1f;
            float scaled = t * flashes;
            int step = (int)scaled;
            float local = Evaluate(shape, scaled - step, 1.70158f, 0f);
            return step % 2 == 0 ? local : 1f - local;
        }
    }
}
