// Stand-in for DOTween's Ease: the easing curves (Robert Penner's equations) that shape a tween's time.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    internal static class EaseCurves
    {
        /// <summary>
        /// The Back overshoot is fixed at DOTween's default here. In DOTween, SetEase can pass
        /// another overshoot for InBack, OutBack and InOutBack, which this evaluator cannot take.
        /// </summary>
        private const float Back = 1.70158f;

        /// <summary>The eased fraction for a time fraction t from 0 to 1 (0 gives 0, 1 gives 1).</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            double x = t;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return (float) (1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine:
                    return (float) Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine:
                    return (float) (-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad:
                case Ease.InCubic:
                case Ease.InQuart:
                case Ease.InQuint:
                    return (float) Math.Pow(x, Power(ease));
                case Ease.OutCubic:
                case Ease.OutQuart:
                case Ease.OutQuint:
                    return (float) (1 - Math.Pow(1 - x, Power(ease)));
                case Ease.InOutQuad:
                case Ease.InOutCubic:
                case Ease.InOutQuart:
                case Ease.InOutQuint:
                    int p = Power(ease);
                    return (float) (x < 0.5 ? Math.Pow(2, p - 1) * Math.Pow(x, p) : 1 - Math.Pow(-2 * x + 2, p) / 2);
                case Ease.InExpo:
                    return x <= 0 ? 0f : (float) Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo:
                    return x >= 1 ? 1f : (float) (1 - Math.Pow(2, -10 * x));
                case Ease.InOutExpo:
                    return x <= 0 ? 0f : x >= 1 ? 1f : (float) (x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2);
                case Ease.InCirc:
                    return (float) (1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc:
                    return (float) Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc:
                    return (float) (x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2);
                case Ease.InElastic:
                    // Amplitude and period are fixed in these elastic formulas, whereas DOTween's
                    // SetEase can pass both for the elastic eases.
                    return x <= 0 ? 0f : x >= 1 ? 1f : (float) (-Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * (2 * Math.PI / 3)));
                case Ease.OutElastic:
                    return x <= 0 ? 0f : x >= 1 ? 1f : (float) (Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                case Ease.InOutElastic:
                    return x < 0.5 ? Evaluate(Ease.InElastic, t * 2) / 2 : 0.5f + Evaluate(Ease.OutElastic, t * 2 - 1) / 2;
                case Ease.InBack:
                    return (float) ((Back + 1) * x * x * x - Back * x * x);
                case Ease.OutBack:
                    return (float) (1 + (Back + 1) * Math.Pow(x - 1, 3) + Back * Math.Pow(x - 1, 2));
                case Ease.InOutBack:
                    return x < 0.5 ? Evaluate(Ease.InBack, t * 2) / 2 : 0.5f + Evaluate(Ease.OutBack, t * 2 - 1) / 2;
                case Ease.InBounce:
                    return 1 - Evaluate(Ease.OutBounce, 1 - t);
                case Ease.OutBounce:
                    return OutBounce(x);
                case Ease.InOutBounce:
                    return x < 0.5 ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
                // OutQuad, Unset and every ease without a case land here as OutQuad, so the four
                // Flash eases run as OutQuad. In DOTween they make the value flash back and forth.
                default:
                    return (float) (1 - (1 - x) * (1 - x));
            }
        }

        private static int Power(Ease ease)
        {
            switch (ease)
            {
                case Ease.InQuad:
                case Ease.InOutQuad:
                    return 2;
                case Ease.InCubic:
                case Ease.OutCubic:
                case Ease.InOutCubic:
                    return 3;
                case Ease.InQuart:
                case Ease.OutQuart:
                case Ease.InOutQuart:
                    return 4;
                default:
                    return 5;
            }
        }

        private static float OutBounce(double x)
        {
            const double n = 7.5625;
            const double d = 2.75;
            if (x < 1 / d)
            {
                return (float) (n * x * x);
            }

            if (x < 2 / d)
            {
                x -= 1.5 / d;
                return (float) (n * x * x + 0.75);
            }

            if (x < 2.5 / d)
            {
                x -= 2.25 / d;
                return (float) (n * x * x + 0.9375);
            }

            x -= 2.625 / d;
            return (float) (n * x * x + 0.984375);
        }
    }
}
