using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Moves a scroll rect's content horizontally so that a child rect sits in the middle of the
    /// viewport.
    /// </summary>
    public static class ScrollRectExtensions
    {
        private static readonly Vector3[] Corners = new Vector3[4];

        public static void CenterObject(this ScrollRect scrollRect, RectTransform target)
        {
            Vector3 position = scrollRect.content.position;
            position.x += GetOffsetToCenter(scrollRect, target);
            scrollRect.content.position = position;
        }

        /// <summary>
        /// Tweens the content over the given time; onUpdate runs on every step of the tween.
        /// </summary>
        public static IEnumerator CenterObject(this ScrollRect scrollRect, RectTransform target, float time, Action onUpdate)
        {
            scrollRect.StopMovement();
            float targetX = scrollRect.content.position.x + GetOffsetToCenter(scrollRect, target);

            Tween tween = scrollRect.content.DOMoveX(targetX, time)
                .SetEase(Ease.OutQuad)
                .OnUpdate(() => onUpdate());

            while (tween.IsActive() && !tween.IsComplete())
            {
                yield return null;
            }

            onUpdate();
        }

        private static float GetOffsetToCenter(ScrollRect scrollRect, RectTransform target)
        {
            RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform) scrollRect.transform;
            viewport.GetWorldCorners(Corners);
            float viewportCenter = (Corners[0].x + Corners[2].x) * 0.5f;

            target.GetWorldCorners(Corners);
            float targetCenter = (Corners[0].x + Corners[2].x) * 0.5f;

            return viewportCenter - targetCenter;
        }
    }
}
