/*
 * Runs a three-step scene browser tutorial over a scene card. Show stores the card and config,
 * fills the three bubble texts, fades in a dim cover and starts step 0. After that, each
 * fullscreen click calls UpdateTutorialStep, which runs a step that lifts one card element above
 * the cover and shows its bubble. WaitForCompletion polls stepNumber; when it ends, the chain
 * removes the added star canvases, fades out the cover, drops the click listener, hides the scene
 * and highlights the card's button.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class FunnelSceneBrowserController : SceneController<FunnelSceneBrowserController, FunnelSceneBrowserRoot>
    {
        [Inject]
        public ClueImageService ClueImageService { private get; set; }
        
        /// <summary>
        /// Holds -1 while no tutorial runs. Show sets it to 0, each UpdateTutorialStep adds 1, and
        /// the end of Show resets it to -1.
        /// </summary>
        private int stepNumber = -1;
        private const float FadeDuration = 0.5f;
        private const float CoverTransparency = 0.15686275f;
        /// <summary>
        /// True from the moment a step starts until its bubble is shown, so clicks during a step's
        /// animation are ignored.
        /// </summary>
        private bool inputBlocked = false;
        private HOSceneCardController cardController;
        private SceneConfig sceneConfig;

        public IEnumerator Show(HOSceneCardController cardController, SceneConfig sceneConfig)
        {
            this.sceneConfig = sceneConfig;
            this.cardController = cardController;
            SetLocalisationTexts();
            
            stepNumber = 0;
            
            SceneRoot.BGImage.Alpha(0f);
            
            // Step 0 is started directly here, not by a click. The click listener is added only at
            // the end of StepOne, after the clue animation.
            return Coroutines.Empty()
                .ContinueWith(() => SceneRoot.gameObject.SetActive(true))
                .ContinueWith(() => SceneRoot.BGImage.DOFade(CoverTransparency, FadeDuration).WaitForCompletion())
                .ContinueWith(() => AwaitConstants.WaitQuaterSecond)
                .ContinueWith(() => UpdateTutorialStep())
                .ContinueWith(() => WaitForCompletion())
                .ContinueWith(() => FinishTutorial())
                .ContinueWith(() => RemoveListener())
                .ContinueWith(() => SceneRoot.gameObject.SetActive(false))
                .ContinueWith(() => cardController.HighlightButton(true))
                .ContinueWith(() => stepNumber = -1);
        }

        private void SetLocalisationTexts()
        {
            SceneRoot.Speechbubbles[0].label.text = LocalisationService.GetText(("tutorial.funnel_scenebrowser1"));
            SceneRoot.Speechbubbles[1].label.text = LocalisationService.GetText(("tutorial.funnel_scenebrowser2"));
            SceneRoot.Speechbubbles[2].label.text = LocalisationService.GetText(("tutorial.funnel_scenebrowser3"));
        }

        private void ShowSpeechbubble(int index)
        {
            SceneRoot.Speechbubbles[index].gameObject.SetActive(true);
            // From() makes the bubble and its label grow from half scale to their set scale over
            // 0.3 seconds.
            SceneRoot.Speechbubbles[index].speechbubble.DOScale(Vector3.one * 0.5f, 0.3f).From();
            SceneRoot.Speechbubbles[index].label.DOScale(0.5f, 0.3f).From();

            inputBlocked = false;
        }

        private YieldInstruction FinishTutorial()
        {
            // Removes the Canvas components that StepThree added to the first three stars, which
            // restores their normal sorting.
            for (var i = 0; i < 3; i++)
            {
                var s = cardController.StarBarView.StarViews[i];
                var c = s.gameObject.GetComponent<Canvas>();
                Object.Destroy(c);
            }
            
            return SceneRoot.BGImage.DOFade(0f, FadeDuration).WaitForCompletion();
        }

        private void UpdateTutorialStep()
        {
            // A click while a step is still animating does nothing, and stepNumber does not
            // advance.
            if(inputBlocked)
                return;
            
            SceneRoot.Speechbubbles.ForEach(g => g.gameObject.SetActive(false));
            
            // Past the last bubble, no step runs and all bubbles stay hidden. stepNumber still
            // increments, and that increment is what ends WaitForCompletion.
            if(stepNumber < SceneRoot.Speechbubbles.Count)
            {
                inputBlocked = true;
                switch (stepNumber)
                {
                    case 0:
                        StepOne();
                        break;
                    case 1:
                        StepTwo();
                        break;
                    case 2:
                        StepThree();
                        break;
                    default:
                        break;
                }
            }
            
            stepNumber++;
        }

        private void StepOne()
        {
            // Sorting one above the tutorial canvas puts the first clue over the dim cover while
            // it plays its found animation.
            cardController.ClueControllers[0].OverrideSorting(SceneRoot.Canvas.sortingOrder + 1);

            Sequence clueSequence = DOTween.Sequence();
            cardController.ClueControllers[0].AnimateFound(clueSequence, false);

            Sprite spr = ClueImageService.GetClue(sceneConfig.GetSceneNumber(), SceneConstants.CluePrefix + sceneConfig.ClueIds[0]);
            cardController.ClueControllers[0].ReplaceSprite(spr);

            Coroutines.Empty()
                .ContinueWith(() => clueSequence.Await())
                .ContinueWith(() => ShowSpeechbubble(0))
                .ContinueWith(() => AddListeners())
                .StartAndCatch();
        }
        
        private void StepTwo()
        {
            cardController.ClueControllers[0].ResetSortingOrder();
            // The first clue drops back and the second clue is lifted above the cover.
            cardController.ClueControllers[1].OverrideSorting(SceneRoot.Canvas.sortingOrder + 2);
            
            ShowSpeechbubble(1);
        }

        private void StepThree()
        {
            cardController.ClueControllers[1].ResetSortingOrder();
            // Each of the first three stars gets its own overriding Canvas, sorted three above the
            // tutorial canvas. FinishTutorial destroys these canvases later.
            for (var i = 0; i < 3; i++)
            {
                SceneBrowserStarView s = cardController.StarBarView.StarViews[i];
                Canvas c = s.gameObject.AddComponent<Canvas>();
                c.overrideSorting = true;
                c.sortingOrder = SceneRoot.Canvas.sortingOrder + 3;
            }
            
            ShowSpeechbubble(2);
        }

        private void AddListeners()
        {
            SceneRoot.FullscreenClickListener.onClick.AddListener((PointerEventData e) => UpdateTutorialStep());
        }

        private void RemoveListener()
        {
            SceneRoot.FullscreenClickListener.onClick.RemoveAllListeners();
        }

        private IEnumerator WaitForCompletion()
        {
            // With three bubbles: Show runs step 0 and sets 1, the next two clicks run steps 1 and
            // 2 and set 3, and the third click hides the bubbles and sets 4, which ends the loop.
            while (stepNumber <= SceneRoot.Speechbubbles.Count)
            {
                yield return false;
            }
        }
    }
}
