/*
 * Init stores the view and the star's position and hides the hint there; ResetViewState does the
 * same between showings and also stops any flight. TryToActivate shows the star hint when the
 * session's scene calls for it. FlyToButtonPosition switches to the button hint and tweens the
 * container onto the button target; it returns a coroutine that ends with the tween, or at once
 * when no button hint is due. SkipHighscoreSequence jumps straight to that end state.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// With one of the scene's clues found, the results screen points at the star from which the
    /// next clue turns up; once that star is reached, the hint flies onto the replay button
    /// instead.
    /// </summary>
    public class HighscoreClueController
    {
        private const float FlyDuration = 0.5f;

        [Inject] public HiddenObjectSession Session { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }

        private HighscoreClueView view;
        private Vector3 starPosition;
        private Tween flyTween;

        public void Init(HighscoreClueView view, Vector3 starPosition)
        {
            this.view = view;
            this.starPosition = starPosition;
            ResetViewState();
        }

        public void ResetViewState()
        {
            // Killing the tween first keeps a running flight from moving the container after it
            // has been put back on the star.
            flyTween.Kill();
            view.Container.localPosition = starPosition;
            view.Container.gameObject.SetActive(false);
        }

        public void TryToActivate()
        {
            if (Session.Scene.ShouldShowClueHint())
            {
                view.HintText.text = LocalisationService.GetText("ho.highscore.clue_hint");
                view.Container.gameObject.SetActive(true);
            }
        }

        public IEnumerator FlyToButtonPosition()
        {
            if (!Session.Scene.ShouldShowClueButtonHint())
            {
                return Coroutines.Coroutines.Empty();
            }

            ShowButtonHint();
            flyTween.Kill();
            var sequence = DOTween.Sequence();
            // X and Y are two joined tweens with the same duration and ease, so they start
            // together and the whole flight takes FlyDuration, 0.5 seconds; Z is left unchanged.
            sequence.Append(view.Container.DOMoveX(view.ButtonTarget.position.x, FlyDuration).SetEase(Ease.InOutCubic));
            sequence.Join(view.Container.DOMoveY(view.ButtonTarget.position.y, FlyDuration).SetEase(Ease.InOutCubic));
            flyTween = sequence;
            return Coroutines.Coroutines.Yield(flyTween.WaitForCompletion());
        }

        public void SkipHighscoreSequence()
        {
            flyTween.Kill();
            TryToActivate();
            // When a button hint is due, it replaces any star hint TryToActivate has just set, and
            // the container is placed directly on the target.
            if (Session.Scene.ShouldShowClueButtonHint())
            {
                ShowButtonHint();
                view.Container.position = view.ButtonTarget.position;
            }
        }

        private void ShowButtonHint()
        {
            view.HintText.text = LocalisationService.GetText("ho.highscore.clue_button_hint");
            view.Container.gameObject.SetActive(true);
        }
    }
}
