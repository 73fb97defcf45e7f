/*
 * Shows the screen around a video ad: a waiting view with a countdown, then the ad, then either a
 * direct return or an unavailable view. InitAndAwait saves the game state, prepares texts,
 * listeners and the in-progress view, then runs one chain. That chain disables hard reload and the
 * back button, shows the screen, plays the ad, handles the result, and finally hides the screen
 * and re-enables both. The cancel button can cut the chain short, and waitForClose links it to
 * HandleResult, which keeps failures on screen until the button is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.VideoAds
{
    public class VideoAdsController : SceneController<VideoAdsController, VideoAdsRoot>, IBackButtonHandler
    {
        [Inject] public IVideoAdsService VideoAdsService { private get; set; }
        [Inject] public LifeCycleService LifeCycleService { private get; set; }
        [Inject] public IBackButtonService BackButtonService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }

        private const int TimeoutMessageDelayInSeconds = 5;

        private Future<object> timeoutFuture;
        private string adUnitId;

        /// <summary>
        /// Created once for the controller's lifetime; HandleResult resets it before each wait and
        /// OnCancelButton completes it.
        /// </summary>
        private WaitForCompletion waitForClose = new WaitForCompletion();
        private Future<VideoAdResult> videoFuture;

        public IEnumerator<VideoAdResult> InitAndAwait(string adUnitId)
        {
            GameStateService.ForceSaveGameState();
            this.adUnitId = adUnitId;

            InitText();
            InitListeners();

            ResetScreenElements();

            videoFuture = Coroutines.Coroutines.Empty()
                .ContinueWith(DisableHardReloadAndBackButton)
                .ContinueWith(() => Init())
                .ContinueWith(Display)
                .ContinueWith(() => VideoAdsService.Show(adUnitId))
                .ContinueWith(result => HandleResult(result))
                .ContinueWith(result =>
                {
                    Hide();
                    EnableBackButtonAndHardReload();
                    return result.Yield();
                })
                .StartAndCatch();

            return videoFuture.Await();
        }

        private void InitText()
        {
            SceneRoot.InProgressText.text = LocalisationService.GetText("loading.ad.request_running");
            SceneRoot.UnavailableText.text = LocalisationService.GetText("loading.ad.failed");
            SceneRoot.CancelButtonText.text = LocalisationService.GetText("popup.clear_obstacle.cancel_button");
            SetTimeoutText(0);
        }

        private void InitListeners()
        {
            // Clearing first keeps a single handler even when InitAndAwait runs again on the same
            // controller.
            SceneRoot.CancelButton.onClick.RemoveAllListeners();
            SceneRoot.CancelButton.onClick.AddListener(OnCancelButton);
        }

        private void OnCancelButton()
        {
            VideoAdsService.Cancel(adUnitId);

            // Disposes the main chain and completes waitForClose, then repeats the chain's own
            // final steps here, so the screen is hidden and hard reload and the back button are
            // restored.
            videoFuture.SafeDispose();
            waitForClose.Complete();
            Hide();
            EnableBackButtonAndHardReload();
        }

        private void Hide()
        {
            timeoutFuture.SafeDispose();
            SceneRoot.gameObject.SetActive(false);
        }

        private void Display()
        {
            SceneRoot.gameObject.SetActive(true);
            // The countdown text appears only after five seconds; Hide disposes this future when
            // the screen closes.
            timeoutFuture = Coroutines.Coroutines.Empty()
                .ContinueWith(() => new WaitForSeconds(TimeoutMessageDelayInSeconds))
                .ContinueWith(() => SceneRoot.TimeoutText.gameObject.SetActive(true))
                .ContinueWith(UpdateTimeoutText)
                .StartAndCatch();
        }

        private IEnumerator<VideoAdResult> HandleResult(VideoAdResult result)
        {
            // Success and Cancelled return at once. Any other result, including values not listed
            // here, shows the unavailable view and is returned only after the cancel button
            // completes waitForClose.
            if (result == VideoAdResult.Success || result == VideoAdResult.Cancelled)
            {
                return result.Yield();
            }

            if (result == VideoAdResult.AdblockerEnabled)
            {
                SceneRoot.UnavailableText.text =
                    "We noticed you have an ad blocker activated in your browser. Disable the ad blocker and reload the game to enable all of the features in June's Journey.";
            }

            if (result == VideoAdResult.Failure)
            {
                SceneRoot.UnavailableText.text = LocalisationService.GetText("loading.ad.failed");
            }

            DisplayNotAvailable();
            // Reset clears an earlier completion, so on a reused controller the wait below does
            // not finish immediately.
            waitForClose.Reset();
            return waitForClose.Await().ContinueWith(() => result);
        }

        private IEnumerator UpdateTimeoutText()
        {
            // Updates once per second until the service reports a negative value, so a remaining
            // time of 3 shows 3, 2, 1 and 0 before the loop ends.
            while (VideoAdsService.GetSecondsUntilRequestTimeout(adUnitId) >= 0)
            {
                SetTimeoutText(VideoAdsService.GetSecondsUntilRequestTimeout(adUnitId));
                yield return AwaitConstants.WaitOneSecond;
            }
        }

        private void SetTimeoutText(int seconds)
        {
            SceneRoot.TimeoutText.text = LocalisationService.GetText("loading.ad.timer", "time", seconds);
        }

        private void ResetScreenElements()
        {
            SceneRoot.UnavailableContainer.gameObject.SetActive(false);
            SceneRoot.InProgressContainer.SetActive(true);
            SceneRoot.TimeoutText.gameObject.SetActive(false);
            SceneRoot.CancelButton.gameObject.SetActive(true);
        }

        private void DisplayNotAvailable()
        {
            SceneRoot.UnavailableContainer.gameObject.SetActive(true);
            SceneRoot.InProgressContainer.SetActive(false);
            SceneRoot.TimeoutText.gameObject.SetActive(false);
            SceneRoot.CancelButton.gameObject.SetActive(true);
        }

        private void EnableBackButtonAndHardReload()
        {
            LifeCycleService.EnableHardReload();
            BackButtonService.Enable();
        }

        private void DisableHardReloadAndBackButton()
        {
            LifeCycleService.DisableHardReload();
            BackButtonService.Disable();
        }

        public void OnBackButton()
        {
            // do nothing
        }
    }
}
