using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Loading
{
    /// <summary>
    /// Shows the loading screen and its bar. Each loading stage registers a reporter of its
    /// progress from 0 to 1; the bar shows their average, so a stage registered at 0 holds the bar
    /// back until it reports.
    /// </summary>
    public class LoadingController : SceneController<LoadingController, LoadingRoot>
    {
        private const float HideDuration = 0.5f;

        private readonly Dictionary<LoadingID, Func<float>> reporters = new Dictionary<LoadingID, Func<float>>();
        private Future<object> fade;
        private Future<object> progressUpdate;

        public void RegisterLoadingProgressReporter(LoadingID id, Func<float> reporter)
        {
            reporters[id] = reporter;
        }

        public void RegisterLoadingProgressReporter(LoadingID id, DownloadMonitor monitor)
        {
            RegisterLoadingProgressReporter(id, () => monitor.Progress);
        }

        public void ClearProgressCallbacks()
        {
            reporters.Clear();
        }

        /// <summary>
        /// Fades the screen in over fadeDuration seconds. As a transition it covers the screen
        /// without the bar and texts, e.g. between two steps of the tutorial.
        /// </summary>
        public IEnumerator Display(bool isTransition, float fadeDuration)
        {
            SceneRoot.Canvas.enabled = true;
            SceneRoot.ProgressContainer.SetActive(!isTransition);
            SceneRoot.LoadingText.gameObject.SetActive(!isTransition);
            if (progressUpdate == null || progressUpdate.IsCompleted)
            {
                progressUpdate = Coroutines.Coroutines.Start(UpdateProgress());
            }

            return FadeTo(1f, fadeDuration);
        }

        /// <summary>
        /// Fades the screen out; its canvas is off once the returned coroutine has ended. The root
        /// stays active, so a hard reload finds and destroys it with the other kept objects.
        /// </summary>
        public IEnumerator Hide()
        {
            return FadeTo(0f, HideDuration).ContinueWith(() =>
            {
                progressUpdate.SafeDispose();
                SceneRoot.Canvas.enabled = false;
            });
        }

        public void UpdateText(string textKey)
        {
            SceneRoot.LoadingText.text = LocalisationService.GetText(textKey);
        }

        /// <summary>
        /// Shows the player's id, for support requests.
        /// </summary>
        public void SetSbsId(string sbsUserId)
        {
            SceneRoot.SbsIdText.text = sbsUserId;
        }

        /// <summary>
        /// The average progress of the registered stages, from 0 to 1.
        /// </summary>
        private float Progress()
        {
            return reporters.Count == 0 ? 0f : Mathf.Clamp01(reporters.Values.Average(reporter => Mathf.Clamp01(reporter())));
        }

        public override void Dispose()
        {
            fade.SafeDispose();
            progressUpdate.SafeDispose();
            base.Dispose();
        }

        private IEnumerator FadeTo(float alpha, float duration)
        {
            fade.SafeDispose();
            fade = Coroutines.Coroutines.Start(Fade(SceneRoot.RootCanvasGroup.alpha, alpha, duration));
            return fade.Await();
        }

        private IEnumerator Fade(float from, float to, float duration)
        {
            for (float time = 0f; time < duration; time += Time.deltaTime)
            {
                SceneRoot.RootCanvasGroup.alpha = Mathf.Lerp(from, to, time / duration);
                yield return null;
            }

            SceneRoot.RootCanvasGroup.alpha = to;
        }

        private IEnumerator UpdateProgress()
        {
            while (SceneRoot != null)
            {
                SceneRoot.ProgressBar.fillAmount = Progress();
                yield return null;
            }
        }
    }
}
