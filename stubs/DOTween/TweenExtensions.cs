// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: the chained settings, callbacks and controls of a tween.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Turns the tween around: the target goes to the given value at once and tweens back to where it was.</summary>
        public static Tweener From(this Tweener t)
        {
            t.MakeFrom?.Invoke();
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good, completing it first if asked; a tween inside a sequence is left to the sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null)
            {
                return;
            }

            if (complete)
            {
                t.Complete();
                if (!t.active)
                {
                    return;
                }
            }

            t.Deactivate();
            t.onKill?.Invoke();
        }

        /// <summary>Sends the tween to its end at once (endless loops can't complete).</summary>
        public static void Complete(this Tween t)
        {
            if (t.active && t.sequenceParent == null && t.loops >= 0 && !t.isComplete)
            {
                t.Goto(t.FullDuration);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.active && !t.isComplete)
            {
                t.isPlaying = true;
            }

            return t;
        }

        public static bool IsActive(this Tween t)
        {
            return t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.active && t.isPlaying;
        }

        public static bool IsComplete(this Tween t)
        {
            return t.isComplete;
        }

        /// <summary>For a coroutine to yield: waits while the tween is alive and not complete.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return TweenRunner.WaitForCompletion(t);
        }
    }
}
