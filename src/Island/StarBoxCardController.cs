using System;
using DG.Tweening;
using ParticlePlayground;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Shows one drawn card face down; a tap (or collect all) turns it over, and the flip action
    /// runs once it shows its reward. Dissolving fades it out over a particle effect and hands view
    /// and effect back through the dissolved action.
    /// </summary>
    public class StarBoxCardController : IDisposable
    {
        private const float FlipDuration = 0.3f;
        private const float DissolveDuration = 0.6f;

        private StarBoxCardView view;
        private StarBoxCard card;
        private Action<RewardController> onFlip;
        private Action<StarBoxCardView, PlaygroundParticlesC> onDissolved;
        private Future spriteFuture;
        private bool isFlipping;

        public bool FlippingComplete { get; private set; }

        public void Init(StarBoxCardView view, StarBoxCard card, Action<RewardController> onFlip,
            Action<StarBoxCardView, PlaygroundParticlesC> onDissolved)
        {
            this.view = view;
            this.card = card;
            this.onFlip = onFlip;
            this.onDissolved = onDissolved;
            FlippingComplete = false;
            isFlipping = false;

            view.transform.localRotation = Quaternion.identity;
            view.CanvasGroup.alpha = 1f;
            view.Back.SetActive(true);
            view.Front.SetActive(false);
            view.TitleText.text = card.RewardController.GetTitleText();
            view.AmountText.text = card.RewardController.GetSubtitleText();
            view.CardButton.onClick.RemoveAllListeners();
            view.CardButton.onClick.AddListener(() => Flip(0f));

            spriteFuture = card.RewardController.GetSprite()
                .ContinueWith(sprite => { view.RewardImage.sprite = sprite; })
                .StartAndCatch();
        }

        public void Dispose()
        {
            spriteFuture.SafeDispose();
            view.CardButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Moves the card out of its slot to the popup's card layer, keeping where it is on
        /// screen, so the slot animation no longer moves it.
        /// </summary>
        public void ChangeParent()
        {
            Transform cardLayer = view.transform.parent != null && view.transform.parent.parent != null
                ? view.transform.parent.parent
                : view.transform.parent;
            view.transform.SetParent(cardLayer, true);
        }

        public void Flip(float delay)
        {
            if (isFlipping || FlippingComplete)
            {
                return;
            }

            isFlipping = true;
            DOTween.Sequence()
                .AppendInterval(delay)
                .Append(view.transform.DOLocalRotate(new Vector3(0f, 90f, 0f), FlipDuration * 0.5f))
                .AppendCallback(() =>
                {
                    view.Back.SetActive(false);
                    view.Front.SetActive(true);
                })
                .Append(view.transform.DOLocalRotate(Vector3.zero, FlipDuration * 0.5f))
                .AppendCallback(() =>
                {
                    isFlipping = false;
                    FlippingComplete = true;
                    onFlip(card.RewardController);
                });
        }

        public void Dissolve(PlaygroundParticlesC particles)
        {
            Dispose();
            particles.transform.position = view.transform.position;
            particles.gameObject.SetActive(true);

            view.CanvasGroup.DOFade(0f, DissolveDuration)
                .OnComplete(() => onDissolved(view, particles));
        }
    }
}
