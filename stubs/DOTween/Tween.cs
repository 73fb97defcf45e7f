// Stand-in for DOTween's Tween, Tweener and Sequence: a tween sets its value along its eased time, loops, and calls back when it starts, updates and completes.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal Sequence sequenceParent;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal float elapsed;
        internal object target;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        /// <summary>Delay plus all loops; endless loops last for ever.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal abstract void Startup();

        internal abstract void ApplyAt(float position, int loop);

        /// <summary>Puts the tween at the given time since its start (delay included).</summary>
        internal void Goto(float time)
        {
            elapsed = time;
            float t = time - delay;
            if (t < 0f || !active)
            {
                return;
            }

            if (!startupDone)
            {
                startupDone = true;
                Startup();
                onStart?.Invoke();
            }

            bool done = loops >= 0 && t >= duration * loops;
            int loop = 0;
            float position = 0f;
            if (done)
            {
                loop = Math.Max(loops - 1, 0);
                position = duration;
            }
            else if (duration > 0f)
            {
                loop = (int) (t / duration);
                position = t - loop * duration;
            }

            // Only Yoyo reverses the position; an Incremental loop starts over from the start
            // value as Restart does. In DOTween, each Incremental loop carries on from where the
            // last one ended.
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = duration - position;
            }

            ApplyAt(position, loop);
            onUpdate?.Invoke();
            if (!done)
            {
                isComplete = false;
            }
            else if (!isComplete)
            {
                isComplete = true;
                isPlaying = false;
                onComplete?.Invoke();
                if (autoKill && sequenceParent == null)
                {
                    this.Kill();
                }
            }
        }

        internal virtual void Deactivate()
        {
            active = false;
            isPlaying = false;
            TweenRunner.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        private Action _startup;
        private Action<float> _apply;
        internal Action MakeFrom;

        internal static Tweener Create<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target)
        {
            var tweener = new Tweener { duration = duration, target = target };
            T start = default(T);
            T end = endValue;
            tweener._startup = () => start = getter();
            tweener._apply = f => setter(lerp(start, end, f));
            tweener.MakeFrom = () =>
            {
                start = endValue;
                end = getter();
                tweener._startup = null;
                setter(start);
            };
            TweenRunner.Add(tweener);
            return tweener;
        }

        internal override void Startup()
        {
            _startup?.Invoke();
        }

        internal override void ApplyAt(float position, int loop)
        {
            _apply(position >= duration ? 1f : EaseCurves.Evaluate(ease, position / duration));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<Part> _parts = new List<Part>();
        private float _lastInsertTime;
        private float _lastPosition = -1f;
        private int _lastLoop;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(_lastInsertTime, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            TweenRunner.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = false;
            _parts.Add(new Part { Time = atPosition, Tween = t });
            _lastInsertTime = atPosition;
            // A nested tween with endless loops makes the sequence endless here, unlike DOTween,
            // which sets such loops to one inside a Sequence.
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            _lastInsertTime = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            _parts.Add(new Part { Time = duration, Callback = callback });
            _lastInsertTime = duration;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyAt(float position, int loop)
        {
            if (loop != _lastLoop)
            {
                _lastLoop = loop;
                _lastPosition = -1f;
            }

            float at = position >= duration ? duration : EaseCurves.Evaluate(ease, position / duration) * duration;
            foreach (var part in _parts.ToArray())
            {
                if (!active)
                {
                    return;
                }

                if (part.Callback != null)
                {
                    if (part.Time <= at && part.Time > _lastPosition)
                    {
                        part.Callback();
                    }

                    continue;
                }

                // At the end every part ends too, whatever float rounding says.
                Tween t = part.Tween;
                float local = position >= duration ? t.FullDuration : at - part.Time;
                if ((local < 0f && !t.startupDone) || (t.isComplete && local >= t.FullDuration))
                {
                    continue;
                }

                t.Goto(Math.Max(local, 0f));
            }

            _lastPosition = at;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (var part in _parts)
            {
                part.Tween?.Deactivate();
            }
        }

        private sealed class Part
        {
            public float Time;
            public Tween Tween;
            public TweenCallback Callback;
        }
    }
}
