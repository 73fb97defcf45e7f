/*
 * Builds DOTween sequences that deal a list's cards in or out. Each card's Scaler target moves
 * vertically by one viewport height while its canvas group fades. Card n starts n × 0.05 s after
 * the first, and each tween lasts 0.3 s.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// Deal-in and deal-out animations of the visible cards of a list: the cards slide from below
    /// the viewport and fade in one after another, and leave the same way.
    /// </summary>
    public static class ListCardExtensions
    {
        private const float Duration = 0.3f;
        private const float Stagger = 0.05f;

        public static Sequence ShowCardsSequence(this IEnumerable<IListCard> cards, RectTransform viewPort)
        {
            var sequence = DOTween.Sequence();
            float offset = viewPort.rect.height;
            int index = 0;

            foreach (var card in cards)
            {
                var transform = card.Scaler.Target;
                Vector2 position = transform.anchoredPosition;
                // The card is made transparent and moved one viewport height down before the
                // tweens run, so it starts hidden below; the tween brings it back to the y saved
                // above.
                card.CanvasGroup.alpha = 0f;
                transform.anchoredPosition = new Vector2(position.x, position.y - offset);

                // With three cards the inserts start at 0, 0.05 and 0.1 s, so the whole sequence
                // lasts 0.1 + 0.3 = 0.4 s.
                sequence.Insert(index * Stagger, transform.DOAnchorPosY(position.y, Duration).SetEase(Ease.OutBack));
                sequence.Insert(index * Stagger, card.CanvasGroup.DOFade(1f, Duration));
                index++;
            }

            return sequence;
        }

        public static Sequence HideCardsSequence(this IEnumerable<IListCard> cards, RectTransform viewPort)
        {
            var sequence = DOTween.Sequence();
            float offset = viewPort.rect.height;
            int index = 0;

            foreach (var card in cards)
            {
                var transform = card.Scaler.Target;
                Vector2 position = transform.anchoredPosition;

                // Cards end one viewport height below where they were and fully transparent;
                // nothing puts them back afterwards.
                sequence.Insert(index * Stagger, transform.DOAnchorPosY(position.y - offset, Duration).SetEase(Ease.InBack));
                sequence.Insert(index * Stagger, card.CanvasGroup.DOFade(0f, Duration));
                index++;
            }

            return sequence;
        }
    }
}
