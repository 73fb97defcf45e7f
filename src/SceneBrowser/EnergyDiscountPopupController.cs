/*
 * Drives the popup that offers an energy discount in return for watching a video ad. Show fills
 * the texts, hooks both buttons, starts the display coroutine and tracks an open event. The miss
 * button tracks a close and saves the discount as hidden. The watch button hides the HUD and runs
 * the ad command, then restores the scene browser HUD when the command finishes. Both paths end in
 * CleanUp, which asks the scene browser to schedule its discount update, unhooks the buttons and
 * hides the popup.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using static Alsanor.Adv5.Services.TrackingKeys.EnergyDiscount;
using static Alsanor.Adv5.Services.TrackingValues.EnergyDiscount;
using static Alsanor.Adv5.Services.TrackingId;

namespace Alsanor.Adv5.SceneBrowser
{
    public class EnergyDiscountPopupController : PopupSceneController<EnergyDiscountPopupController, EnergyDiscountPopupRoot>
    {
        [Inject]
        public SceneBrowserController SceneBrowserController { private get; set; }

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public void Show()
        {
            SetLocalisedText();
            AddListeners();

            // Display runs as a coroutine, so Show returns and tracks the open event before the
            // popup has finished appearing.
            Display().StartAndCatch();

            Track(Open);
        }

        /// <summary>
        /// The controller's own handlers are added before the base listeners. RemoveListeners
        /// undoes this in the reverse order.
        /// </summary>
        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            SceneRoot.WatchButton.onClick.AddListener(WatchVideoAd);

            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            SceneRoot.CloseButton.onClick.RemoveListener(OnCloseAction);
            SceneRoot.WatchButton.onClick.RemoveListener(WatchVideoAd);
        }

        /// <summary>
        /// The hidden flag is saved before CleanUp runs, so the discount update scheduled in
        /// CleanUp already sees the discount as hidden.
        /// </summary>
        protected override void OnCloseAction()
        {
            Track(Close);
            GameStateService.Save(EnergyStateService.SetScenesDiscountHidden);
            CleanUp();
        }

        private void SetLocalisedText()
        {
            SceneRoot.PopupTitle.text = LocalisationService.GetText("popup.scene_browser.video_ads_popup_header");
            SceneRoot.PopupText.text = LocalisationService.GetText("popup.scene_browser.video_ads_popup");
            SceneRoot.CloseButtonText.text = LocalisationService.GetText("popup.scene_browser.video_ads_popup_button_miss");
            SceneRoot.WatchButtonText.text = LocalisationService.GetText("popup.scene_browser.video_ads_popup_button_watch_ad");
        }

        private void WatchVideoAd()
        {
            // The current UTC timestamp, as a string, becomes the video id. The same id goes into
            // the tracking event and into the ad command.
            var videoId = Scheduler.UtcTimeStamp.ToString();
            Track(WatchAd, videoId);
            // The HUD is hidden before the ad starts. It comes back only in the continuation
            // below, with the scene browser group.
            InjectionFactory.Create<HideHudCommand>().Execute();
            // The continuation runs after the ad command's coroutine ends. A successful ad has
            // already been saved as a discount by that command's HandleResult.
            InjectionFactory.Create<WatchEnergyDiscountVideoAdCommand>(videoId).Execute().ContinueWith(() =>
            {
                InjectionFactory.Create<DisplayHudCommand>(HudGroupType.SceneBrowser).Execute();
                CleanUp();
            }).StartAndCatch();
        }

        /// <summary>
        /// This is the single exit for both buttons. It schedules the discount update, removes the
        /// button handlers and hides the popup, in that order.
        /// </summary>
        private void CleanUp()
        {
            SceneBrowserController.ScheduleEnergyDiscountUpdate();
            RemoveListeners();
            Hide();
        }

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        /// <summary>
        /// Each call builds a new dictionary holding the current discount amount (EI1) and the
        /// daily discount cap (EI2).
        /// </summary>
        private Dictionary<string, object> GetDefaultTrackingParams() =>
            new Dictionary<string, object>
            {
                {EI1, EnergyStateService.EnergyState.DiscountAmount},
                {EI2, ConstantsService.EnergyConstantsConfig.MaxEnergyDiscountsPerDay},
            };

        /// <summary>
        /// Every event starts from fresh default parameters, so adding UserAction and VideoId never
        /// meets a key left from an earlier event. VideoId is added only when one is passed, which
        /// here is the watch action.
        /// </summary>
        private void Track(string action, string videoId = null)
        {
            var trackingParams = GetDefaultTrackingParams();
            trackingParams.Add(UserAction, action);

            if (videoId != null)
            {
                trackingParams.Add(VideoId, videoId);
            }

            TrackingService.Track(EnergyDiscount, trackingParams);
        }
    }
}
