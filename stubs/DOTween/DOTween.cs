// Stand-in for DG.Tweening.DOTween: makes tweens and sequences and kills them; the TweenRunner plays them on the player loop.
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            TweenRunner.Add(sequence);
            return sequence;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, Mathf.LerpUnclamped, null);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, t) => (int) System.Math.Round(a + (b - a) * t), null);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, null);
        }

        /// <summary>A virtual tween: calls the setter with values from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.Create(() => startValue, setter, endValue, duration, Mathf.LerpUnclamped, null);
        }

        /// <summary>Kills the tweens made by shortcuts on the target; tells how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            // Only tweens whose target equals the argument are killed here; DOTween's Kill also
            // matches tweens by their id.
            var tweens = TweenRunner.Tweens.Where(t => t.target != null && t.target.Equals(target)).ToList();
            tweens.ForEach(t => t.Kill(complete));
            return tweens.Count;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
