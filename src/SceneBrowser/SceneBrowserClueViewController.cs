/*
 * Switches one clue card between hidden, unknown and found looks, and appends the found reveal to
 * a DOTween sequence the caller owns. The reveal gives the card its own overriding Canvas so it
 * draws above the root canvas. By default that Canvas is destroyed when the sequence ends. When
 * autoResetCanvasSorting is false, the caller must call ResetSortingOrder itself.
 */
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.SceneBrowser
{
    public class SceneBrowserClueViewController
    {
        private readonly SceneBrowserClueView view;

        public SceneBrowserClueViewController(SceneBrowserClueView view)
        {
            this.view = view;
        }

        [Inject]
        public AudioService AudioService { private get; set; }

        /// <summary>
        /// Shows the static state. Passing true shows the found sprite and container, false shows
        /// the unknown marker. Both glows are switched off either way.
        /// </summary>
        public void Found(bool value)
        {
            view.gameObject.SetActive(true);
            view.Unknown.gameObject.SetActive(!value);
            view.Found.gameObject.SetActive(value);
            view.FoundContainer.gameObject.SetActive(value);
            // The reveal tweens this container's scale, so it is set back to one to give a reused
            // card a normal size.
            view.FoundContainer.localScale = Vector3.one;
            view.Glow1.gameObject.SetActive(false);
            view.Glow2.gameObject.SetActive(false);
        }

        public void Disabled()
        {
            view.gameObject.SetActive(false);
        }

        public void ReplaceSprite(Sprite sprite)
        {
            view.Found.sprite = sprite;
        }

        /// <summary>
        /// Animates clue cards found.
        ///
        /// !!! Important for animation to work !!!
        /// Note that during this sequence this card is overriding the current root canvas sorting
        ///
        /// </summary>
        public void AnimateFound(Sequence seq, bool autoResetCanvasSorting = true)
        {
            // These lines run as soon as AnimateFound is called, leaving the card as unknown. The
            // switch to found waits for the callback below, when the sequence reaches it.
            view.FoundContainer.gameObject.SetActive(false);
            view.Unknown.gameObject.SetActive(true);
            OverrideSorting();

            seq.AppendCallback(() =>
                               {
                                   view.Unknown.gameObject.SetActive(false);
                                   view.Found.gameObject.SetActive(true);
                                   view.Glow1.gameObject.SetActive(true);
                                   view.Glow2.gameObject.SetActive(true);
                                   view.FoundContainer.gameObject.SetActive(true);
                                   AudioService.PlaySFX(AudioId.scenebrowser_new_clue_found);
                               });
            // This appended step starts the group that the following Joins run in parallel with.
            // The container scales to 2x over 0.8s. Both glows spin 90 degrees in opposite
            // directions over 1.1s and fade out over the first 0.2s. The scale back to 1 starts
            // after a 1s delay and lasts 0.3s, so the group ends at 1.3s.
            seq.Append(view.FoundContainer.transform.DOScale(Vector3.one * 2f, 0.8f).SetEase(Ease.OutElastic));
            seq.Join(view.Glow1.transform.DOLocalRotate(Vector3.back * 90, 1.1f, RotateMode.FastBeyond360)
                         .SetEase(Ease.Linear));
            seq.Join(view.Glow2.transform.DOLocalRotate(Vector3.back * -90, 1.1f, RotateMode.FastBeyond360)
                         .SetEase(Ease.Linear));
            seq.Join(view.FoundContainer.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).SetDelay(1f));
            seq.Join(view.Glow1.DOFade(0, 0.2f).SetEase(Ease.Linear));
            seq.Join(view.Glow2.DOFade(0, 0.2f).SetEase(Ease.Linear));

            // The reset callback is appended, not joined, so it runs only after the whole 1.3s
            // group has finished.
            if (autoResetCanvasSorting) {
                seq.AppendCallback(() => { ResetSortingOrder(); });
            }
        }

        /// <summary>
        /// Visually always aligns with the current top-most canvas.
        /// This is needed for overlapping the hud if the sequence is played in a pre-hud state
        /// </summary>
        public void OverrideSorting(int sortingOrder = 0)
        {
            // The parent canvas sets the baseline that the card must beat. A Canvas is added only
            // if the view has none, and overrideSorting is switched on when it is added.
            var rootCanvas = view.GetComponentInParent<Canvas>();
            var localCanvas = view.gameObject.GetComponent<Canvas>();
            if (localCanvas == null) {
                localCanvas = view.gameObject.AddComponent<Canvas>();
                localCanvas.overrideSorting = true;
            }

            // The result is the largest of the current local order, the root order plus one and
            // the argument. For example, root 5, local 0 and argument 0 give 6, while argument 10
            // gives 10. Repeated calls never lower the order.
            localCanvas.sortingOrder = Mathf.Max(Mathf.Max(localCanvas.sortingOrder,
                                                           rootCanvas.sortingOrder + 1),
                                                 sortingOrder);
        }

        public void ResetSortingOrder()
        {
            var localCanvas = view.gameObject.GetComponent<Canvas>();
            // Object.Destroy removes the Canvas at the end of the frame, after which the card
            // sorts with its parent canvas again.
            Object.Destroy(localCanvas);
        }
    }
}
