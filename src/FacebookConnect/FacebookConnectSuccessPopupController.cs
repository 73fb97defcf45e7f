/*
 * Shows a popup confirming a Facebook connection and yields until the player dismisses it. Display
 * creates a fresh completion handle and sets the texts. It then chains base init, base display,
 * tracking plus listener wiring, and finally waits on the handle. A caller that runs the returned
 * enumerator resumes only after the okay button or the close action completes the handle. Each
 * showing raises the saved display count before tracking, so the tracked count includes the
 * current showing.
 */
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.FacebookConnect
{
    public class FacebookConnectSuccessPopupController : PopupSceneController<FacebookConnectSuccessPopupController, FacebookConnectSuccessPopupRoot>
    {
        /// <summary>
        /// Completion handle for the current showing, created in Display and completed by either
        /// dismissal path.
        /// </summary>
        private WaitForCompletion waitForOkayButtonTouched;

        [Inject]
        public SocialStateService SocialStateService { private get; set; }
        
        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public IEnumerator Display(string trackingSource)
        {
            // A new handle on every call, so a completion left over from an earlier showing cannot
            // end this wait.
            waitForOkayButtonTouched = new WaitForCompletion();

            InitTexts();

            return base.Init().ContinueWith(() =>
            {
                return base.Display((RectTransform)null);
            }).ContinueWith(() =>
            {
                TrackDisplay(trackingSource);
                AddListeners();
            }).ContinueWith(() =>
            {
                return waitForOkayButtonTouched.Await();
            });
        }

        private void TrackDisplay(string trackingSource) {
            // The count is raised inside a game-state Save callback before the tracking event
            // reads it.
            GameStateService.Save(() => {
                SocialStateService.FacebookStateService.IncreaseFbConnectSuccessDisplayedCount();
            });
            
            // E1 carries the count read after the increment, so the first showing is tracked with
            // 1.
            TrackingService.Track(TrackingId.Facebook, new System.Collections.Generic.Dictionary<string, object> {
                {TrackingKeys.Facebook.FbAction, TrackingValues.Facebook.PopupLoginSuccess},
                {TrackingKeys.Facebook.E1, SocialStateService.FacebookStateService.GetFbConnectSuccessDisplayedCount()},
                {TrackingKeys.Facebook.Source, trackingSource}
            });
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            SceneRoot.OkayButton.onClick.AddListener(OnOkayButton);
        }

        /// <summary>
        /// The close action does the same as the okay button: it hides the popup, then releases the
        /// coroutine waiting in Display.
        /// </summary>
        protected override void OnCloseAction()
        {
            Hide();
            waitForOkayButtonTouched.Complete();
        }

        private void InitTexts()
        {
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.social.headersuccess");
            SceneRoot.BodyText.text = LocalisationService.GetText("popup.social.confirmconnect");
            SceneRoot.OkayButtonText.text = LocalisationService.GetText("popup.social.confirmbutton");
        }

        private void OnOkayButton()
        {
            Hide();
            // Completing the handle lets the enumerator returned by Display finish.
            waitForOkayButtonTouched.Complete();
        }
    }
}
