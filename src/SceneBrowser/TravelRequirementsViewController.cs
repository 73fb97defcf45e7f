/*
 * Shows the screen that tells the player what is needed to travel to the next chapter.
 * SetLatestChapter works out the state: the first scene of the next chapter, whether its flower or
 * star requirement is met, and whether the current chapter is finished. Display builds either the
 * requirements screen or a coming soon screen from that state and animates it in. Hide animates
 * the screen out and deactivates it once the hidden animator state is reached. Init sets the fixed
 * texts, AddListeners wires the shop and travel buttons, and Dispose deactivates the view and
 * strips both buttons.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.SceneBrowser
{
    public class TravelRequirementsViewController : IDisposable
    {
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public SceneConfigService SceneConfigService { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public ChapterConfigService ChapterConfigService { private get; set; }

        private readonly TravelRequirementsView view;

        /// <summary>
        /// Animator bool that Display sets to true and Hide sets to false.
        /// </summary>
        private readonly int DisplayParameter = Animator.StringToHash("display");
        
        /// <summary>
        /// These three fields are filled by SetLatestChapter and read by Display. If
        /// SetLatestChapter has never run, firstSceneInNextChapter is null and Display shows coming
        /// soon.
        /// </summary>
        private SceneConfig firstSceneInNextChapter;
        private bool isChapterFinished;
        private bool flowersRequirementFullfilled;
        /// <summary>
        /// Handle to the running hide chain, so that a new Hide or Dispose can stop it first.
        /// </summary>
        private Future<object> hideFuture;

        public bool IsActive => view.gameObject.activeInHierarchy;

        public TravelRequirementsViewController(TravelRequirementsView view)
        {
            this.view = view;
        }

        public void Init()
        {
            InitTexts();
        }

        /// <summary>
        /// The view is deactivated before the hide chain is disposed. RemoveAllListeners also
        /// removes the travel action passed to AddListeners.
        /// </summary>
        public void Dispose()
        {
            view.gameObject.SetActive(false);
            hideFuture.SafeDispose();
            view.ShopButton.onClick.RemoveAllListeners();
            view.TravelNowButton.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// The travel action comes from the caller, while the shop button always runs the shop
        /// command.
        /// </summary>
        public void AddListeners(UnityAction onTravelNow)
        {
            view.ShopButton.onClick.AddListener(OnShopButton);
            view.TravelNowButton.onClick.AddListener(onTravelNow);
        }

        /// <summary>
        /// The fields are reset first so that results from an earlier chapter cannot carry over.
        /// For example, latestChapter 3 checks chapter 4; if chapter 4 is unavailable or has no
        /// configs, the scene stays null and the screen becomes coming soon.
        /// </summary>
        public void SetLatestChapter(int latestChapter, bool isChapterFinished)
        {
            flowersRequirementFullfilled = false;
            firstSceneInNextChapter = null;
            this.isChapterFinished = isChapterFinished;
            
            var newChapter = latestChapter + 1;
            if (ChapterConfigService.IsChapterAvailable(newChapter)) {
                // The first entry GetConfigs returns for the chapter is taken as its first scene.
                firstSceneInNextChapter = SceneConfigService.GetConfigs(newChapter).FirstOrDefault();
                if (firstSceneInNextChapter != null) {
                    flowersRequirementFullfilled = SceneStateService.HasEnoughFlowersOrStars(firstSceneInNextChapter);
                    // Chapter texts are refreshed only when a next scene exists, so the coming
                    // soon case keeps whatever texts it had.
                    InitChapterTexts();
                }
            }
        }

        public void Display()
        {
            // The screens are rebuilt from the latest SetLatestChapter state before the view
            // becomes visible.
            InitScreens();
            view.gameObject.SetActive(true);
            view.ScreenAnimator.SetBool(DisplayParameter, true);
        }

        public void Hide()
        {
            // Disposes any earlier hide chain before starting a new one, so only one chain runs at
            // a time. The chain clears the display bool, waits for the travel_screen_hidden state
            // and then deactivates the view.
            hideFuture.SafeDispose();
            hideFuture = Coroutines.Coroutines.Empty()
                .ContinueWith(() => view.ScreenAnimator.SetBool(DisplayParameter, false))
                .ContinueWith(() => view.ScreenAnimator.WaitForStateBecomeActive("travel_screen_hidden"))
                .ContinueWith(() => view.gameObject.SetActive(false))
                .StartAndCatch();
        }

        private void InitTexts()
        {
            view.TitleText.text = LocalisationService.GetText("popup.scene_browser.travel_title");
            view.ReachLevelCompleteText.text = LocalisationService.GetText("popup.scene_browser.travel_level_complete");
            view.FinishChapterText.text = LocalisationService.GetText("popup.scene_browser.finish_previous_chapter");
            view.FinishChapterCompleteText.text = LocalisationService.GetText("popup.scene_browser.completed_previous_chapter");
            view.TravelNowButtonText.text = LocalisationService.GetText("popup.scene_browser.travel_now_button");
            view.TravelNowButtonLockedText.text = LocalisationService.GetText("popup.scene_browser.travel_now_button");
            view.ShopButtonText.text = LocalisationService.GetText("popup.scene_browser.shop_open_button");
            view.ComingSoonText.text = LocalisationService.GetText("popup.scene_browser.travel_coming_soon");
        }

        private void InitChapterTexts()
        {
            // The level shown is the next chapter's first scene, as a global scene number, used
            // both as the plain number and inside the localised text.
            var levelText = firstSceneInNextChapter.GetGlobalSceneNumber().ToString();
            view.LevelNumberText.text = levelText;
            view.ReachLevelText.text = LocalisationService.GetText("popup.scene_browser.travel_level", "level", levelText);
        }

        private void InitScreens()
        {
            // The requirements container shows only when a next chapter scene was found; otherwise
            // the coming soon container shows instead.
            var showTravelScreen = firstSceneInNextChapter != null;
            view.TravelRequirementsContainer.SetActive(showTravelScreen);
            view.ComingSoonContainer.SetActive(!showTravelScreen);
            if (showTravelScreen) {
                InitTravelRequirementsScreen();
            }
        }

        private void InitTravelRequirementsScreen()
        {
            // Travel is enabled only when both conditions hold. For example, with the chapter
            // finished but flowers missing, the player sees the locked travel button, the reach
            // level text, the highlighted shop button and the chapter completed text.
            var travelEnabled = isChapterFinished && flowersRequirementFullfilled;
            view.TravelNowButton.gameObject.SetActive(travelEnabled);
            view.TravelNowButtonLocked.SetActive(!travelEnabled);
            view.ReachLevelText.gameObject.SetActive(!flowersRequirementFullfilled);
            view.ShopButton.gameObject.SetActive(!flowersRequirementFullfilled);
            view.ReachLevelCompleteText.gameObject.SetActive(flowersRequirementFullfilled);
            view.FinishChapterText.gameObject.SetActive(!isChapterFinished);
            view.FinishChapterCompleteText.gameObject.SetActive(isChapterFinished);

            if (!flowersRequirementFullfilled) {
                SpriteEffectFactory.AddButtonHighlight(view.ShopButton.gameObject);
            }

            if (travelEnabled) {
                SpriteEffectFactory.AddButtonHighlight(view.TravelNowButton.gameObject);
            }
        }

        private void OnShopButton()
        {
            InjectionFactory.Create<OpenShopFromSceneBrowserCommand>().Execute();
        }
    }
}
