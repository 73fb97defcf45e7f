// Stand-in for DOTween's shortcut extensions: the DO* methods that tween a transform, UI element, sprite or text.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly System.Random Random = new System.Random();

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration, snapping, target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, v => target.localPosition = snapping ? Round(v) : v, endValue, duration, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, snapping, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return Vector(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, target);
            }

            // Every mode but FastBeyond360 slerps straight to the end rotation. In DOTween,
            // WorldAxisAdd and LocalAxisAdd add endValue to the rotation already there.
            return Tweener.Create(() => target.rotation, q => target.rotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return Vector(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, target);
            }

            return Tweener.Create(() => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, target);
        }

        /// <summary>Swings the scale out by punch and back, vibrato times, ending where it started.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // elasticity is ignored here; in DOTween it sets how far the scale swings back past
            // its start.
            int swings = Math.Max(1, vibrato);
            return Tweener.Create(() => target.localScale, v => target.localScale = v, punch, duration,
                (start, p, t) => start + p * (Mathf.Sin(t * Mathf.PI * swings) * (1f - t)), target);
        }

        /// <summary>Shakes the position by up to strength, less and less, ending where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            // vibrato, randomness and snapping are ignored here, and each update takes a new
            // random offset anywhere in the box of strength. DOTween instead steps through vibrato
            // shakes whose turns are limited by randomness, and it rounds positions when snapping.
            return Tweener.Create(() => target.position, v => target.position = v, strength, duration, (start, s, t) =>
            {
                float left = t >= 1f ? 0f : fadeOut ? 1f - t : 1f;
                return start + Vector3.Scale(s, new Vector3(Next(), Next(), Next())) * left;
            }, target);
        }

        /// <summary>Moves through the path's points in turn, at an even speed along its straight segments.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            // pathType is ignored, so a CatmullRom path is also walked as straight segments,
            // unlike DOTween, which curves through its points.
            return Tweener.Create(() => target.position, v => target.position = v, Vector3.zero, duration, (start, unused, t) =>
            {
                var points = new List<Vector3> { start };
                points.AddRange(path);
                float length = 0f;
                for (int i = 1; i < points.Count; i++)
                {
                    length += Vector3.Distance(points[i - 1], points[i]);
                }

                float distance = length * t;
                for (int i = 1; i < points.Count; i++)
                {
                    float segment = Vector3.Distance(points[i - 1], points[i]);
                    if (distance <= segment && segment > 0f)
                    {
                        return Vector3.LerpUnclamped(points[i - 1], points[i], distance / segment);
                    }

                    distance -= segment;
                }

                return points[points.Count - 1];
            }, target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Float(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration, false, target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ColorTween(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Float(() => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration, false, target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(() => target.alpha, a => target.alpha = a, endValue, duration, false, target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Float(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration, false, target);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTween(() => target.color, c => target.color = c, endValue, duration, target);
        }

        /// <summary>Scales the text's transform evenly.</summary>
        public static Tweener DOScale(this TMP_Text target, float endValue, float duration)
        {
            return target.transform.DOScale(endValue, duration).SetTarget(target);
        }

        private static Tweener Float(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration, bool snapping, object target)
        {
            return Tweener.Create(getter, v => setter(snapping ? Mathf.Round(v) : v), endValue, duration, Mathf.LerpUnclamped, target);
        }

        private static Tweener Vector(Core.DOGetter<Vector3> getter, Core.DOSetter<Vector3> setter, Vector3 endValue, float duration, object target)
        {
            return Tweener.Create(getter, setter, endValue, duration, Vector3.LerpUnclamped, target);
        }

        private static Tweener ColorTween(Core.DOGetter<Color> getter, Core.DOSetter<Color> setter, Color endValue, float duration, object target)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, target);
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        private static Vector3 Round(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }

        private static float Next()
        {
            return (float) (Random.NextDouble() * 2.0 - 1.0);
        }
    }
}
