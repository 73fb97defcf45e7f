using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Base of the card controllers: keeps the card's place in the list and moves it out to and in
    /// from the left or right card position when the chapter is paged.
    /// </summary>
    public class SceneBrowserCardController : IDisposable
    {
        private const float TransitionDuration = 0.3f;

        [Inject] public LocalisationService LocalisationService { protected get; set; }

        [Inject] public InjectionFactory InjectionFactory { protected get; set; }

        private SceneBrowserCard baseView;
        private RectTransform leftCardPosition;
        private RectTransform rightCardPosition;
        private Vector3 homePosition;
        private Tween transition;

        public void Init(SceneBrowserCard baseView, RectTransform leftCardPosition, RectTransform rightCardPosition)
        {
            this.baseView = baseView;
            this.leftCardPosition = leftCardPosition;
            this.rightCardPosition = rightCardPosition;
            homePosition = baseView.transform.position;
        }

        public virtual void Dispose()
        {
            transition.Kill();
            baseView.transform.position = homePosition;
            HighlightButton(false);
        }

        public void HighlightButton(bool value)
        {
            baseView.ButtonHighlight.SetActive(value);
        }

        /// <summary>
        /// Moves the card to the left position for a negative direction and to the right one
        /// otherwise; the delay staggers the cards of one list.
        /// </summary>
        public IEnumerator TransitionOut(int direction, float delay)
        {
            var target = direction < 0 ? leftCardPosition.position : rightCardPosition.position;
            return Move(baseView.transform.position, target, delay);
        }

        /// <summary>
        /// The card comes from the side opposite to the one TransitionOut with the same direction
        /// leaves to, so the new cards follow the old ones.
        /// </summary>
        public IEnumerator TransitionIn(int direction, float delay)
        {
            var start = direction < 0 ? rightCardPosition.position : leftCardPosition.position;
            return Move(start, homePosition, delay);
        }

        private IEnumerator Move(Vector3 from, Vector3 to, float delay)
        {
            transition.Kill();
            baseView.transform.position = from;
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(delay);
            sequence.Append(baseView.transform.DOMoveX(to.x, TransitionDuration).SetEase(Ease.OutCubic));
            sequence.Join(baseView.transform.DOMoveY(to.y, TransitionDuration).SetEase(Ease.OutCubic));
            transition = sequence;
            yield return transition.WaitForCompletion();
        }
    }
}
