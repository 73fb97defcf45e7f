// Stand-in for UnityEngine.AnimationCurve: keys joined by straight lines (tangents are not kept), held flat beyond the ends.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Between keys Unity follows the tangents, but here a key (0, 0) and a key (2, 4) give 2 at
    /// time 1.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public Keyframe[] keys { get; set; }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }

            if (time <= keys[0].time)
            {
                return keys[0].value;
            }

            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return b.time <= a.time ? b.value : Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }

            return keys[keys.Length - 1].value;
        }
    }

    public struct Keyframe
    {
        public float time { get; set; }

        public float value { get; set; }
    }
}
