/*
 * Runs a two-step tutorial over the photobook detail page: it dims the page, highlights the first
 * character image, shows two speech-bubble texts that each wait for a click, then restores the
 * page. Init copies the photobook's camera and places its own canvas above it. The remaining steps
 * run as one ContinueWith chain, so each step starts only after the previous one finishes. The
 * clicked flag is shared by the click listener and WaitForClick and is cleared after each wait.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Puzzle;
using Alsanor.Coroutines;
using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelPhotobookController : SceneController<FunnelPhotobookController, PhotobookTutorialRoot>
    {
        [Inject] public PhotobookController PhotobookController { private get; set; }

        private const float FadeDuration = 0.5f;
        private const float CoverTransparency = 0.6f;

        private readonly int FadeIn = Animator.StringToHash("fadein");
        private readonly int FadeOut = Animator.StringToHash("fadeout");
        
        private bool clicked;
        private Canvas characterImageCanvas;

        public override IEnumerator Init()
        {
            SceneRoot.Canvas.worldCamera = PhotobookController.SceneRoot.Canvas.worldCamera;
            SceneRoot.Canvas.planeDistance = PhotobookController.SceneRoot.Canvas.planeDistance;
            // Offsetting from the photobook's sorting order keeps the tutorial canvas drawn above
            // the photobook page.
            SceneRoot.Canvas.sortingOrder = PhotobookController.SceneRoot.Canvas.sortingOrder + PuzzleController.PuzzleSortingOrderOffset;

            // The page's button container stays hidden and non-interactable for the whole tutorial
            // and is faded back in by ShowDetailPageButton near the end.
            HideDetailPageButton();
            SceneRoot.Background.Alpha(0f);

            return base.Init().ContinueWith(() => SceneRoot.gameObject.SetActive(true))
                .ContinueWith(() => AwaitConstants.WaitHalfSecond)
                .ContinueWith(() => SceneRoot.Background.DOFade(CoverTransparency, FadeDuration).WaitForCompletion())
                .ContinueWith(() =>
                {
                    SceneRoot.BubbleText.text = LocalisationService.GetText("popup.photobook.tutorial_1");
                    SceneRoot.BubbleAnimator.SetTrigger(FadeIn);
                    HighlightCharacterCard();
                    AddListener();
                })
                .ContinueWith(WaitForClick)
                .ContinueWith(() =>
                {
                    string tutorialText = LocalisationService.GetText("popup.photobook.tutorial_2");
                    SceneRoot.BubbleText.text = tutorialText;
                    return tutorialText;
                })
                .ContinueWith(WaitForClick)
                .ContinueWith(Cleanup)
                .ContinueWith(() =>
                {
                    ShowDetailPageButton();
                    return SceneRoot.Background.DOFade(0f, FadeDuration).WaitForCompletion();
                })
                .ContinueWith(() => SceneRoot.gameObject.SetActive(false));
        }

        private void HighlightCharacterCard()
        {
            // A Canvas with override sorting one above the tutorial canvas lifts the first
            // character image over the dimmed cover; Cleanup destroys only this added component,
            // not the image.
            characterImageCanvas = PhotobookController.SceneRoot.DetailPage.CharacterPanelView.CharacterImages[0].gameObject
                .AddComponent<Canvas>();
            characterImageCanvas.overrideSorting = true;
            characterImageCanvas.sortingOrder = SceneRoot.Canvas.sortingOrder + 1;
        }
        
        private void HideDetailPageButton()
        {
            PhotobookController.SceneRoot.DetailPage.ButtonContainer.interactable = false;
            PhotobookController.SceneRoot.DetailPage.ButtonContainer.alpha = 0f;
        }

        private void ShowDetailPageButton()
        {
            // The container becomes interactable only once the fade completes, so it can't be
            // pressed while half-visible; the Init chain does not wait for this fade.
            PhotobookController.SceneRoot.DetailPage.ButtonContainer.DOFade(1f, FadeDuration)
                .OnComplete(() => PhotobookController.SceneRoot.DetailPage.ButtonContainer.interactable = true);
        }

        private void Cleanup()
        {
            RemoveListener();
            SceneRoot.BubbleAnimator.SetTrigger(FadeOut);
            UnityEngine.Object.Destroy(characterImageCanvas);
        }
        
        private IEnumerator WaitForClick()
        {
            // Polls once per frame, and resetting the flag afterwards means the next wait needs a
            // new click; a click landing between the two waits is kept for the second one.
            while (!clicked)
            {
                yield return null;
            }

            clicked = false;
        }

        private void AddListener()
        {
            SceneRoot.PointerListener.onClick.AddListener(a => clicked = true);
        }

        private void RemoveListener()
        {
            SceneRoot.PointerListener.RemoveAllListeners();
        }
    }
}
