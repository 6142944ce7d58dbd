// Stand-in for DOTween's eases (DG.Tweening.Ease, DG.Tweening.Core.Easing).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        // Eased fraction for a time fraction t (0..1). The Flash eases are drawn as Linear.
        public static float Evaluate(Ease ease, float t)
        {
            int i = (int)ease - (int)Ease.InSine;
            if (i < 0 || ease >= Ease.Flash) return ease == Ease.Unset ? Evaluate(Ease.OutQuad, t) : t;
            int family = i / 3, kind = i % 3;
            if (kind == 0) return In(family, t);
            if (kind == 1) return 1 - In(family, 1 - t);
            // InOutBack here reuses the same overshoot as InBack. DOTween multiplies the overshoot
            // by 1.525 for InOutBack, so the in-out curve is flatter in this stub.
            return t < 0.5f ? In(family, 2 * t) / 2 : 1 - In(family, 2 - 2 * t) / 2;
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 1: return t * t;
                case 2: return t * t * t;
                case 3: return t * t * t * t;
                case 4: return t * t * t * t * t;
                case 5: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
                // Elastic uses a fixed period of 0.3 and Back a fixed overshoot of 1.70158.
                // DOTween takes these from the overshoot and period arguments of SetEase, which
                // this stub does not offer.
                case 7: return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                default: return 1 - OutBounce(1 - t);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
