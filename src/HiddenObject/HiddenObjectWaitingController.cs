using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Shown over the scene after too many missed taps: it covers the scene for a few seconds,
    /// counting down, while the round's clock keeps running, then unloads itself.
    /// </summary>
    public class HiddenObjectWaitingController : SceneController<HiddenObjectWaitingController, HiddenObjectWaitingRoot>
    {
        public const int WaitingSeconds = 5;

        private Future<object> countdownFuture;

        /// <summary>
        /// Loading the screen again while it shows starts the countdown over.
        /// </summary>
        public override IEnumerator Init()
        {
            SceneRoot.TitleText.text = LocalisationService.GetText("ho.waiting.title");
            countdownFuture.SafeDispose();
            countdownFuture = Countdown().StartAndCatch();
            return base.Init();
        }

        public override void Dispose()
        {
            countdownFuture.SafeDispose();
            base.Dispose();
        }

        private IEnumerator Countdown()
        {
            for (var seconds = WaitingSeconds; seconds > 0; seconds--)
            {
                SceneRoot.CountdownText.text = seconds.ToString();
                yield return AwaitConstants.WaitOneSecond;
            }

            SceneLoader.Unload(typeof(HiddenObjectWaitingRoot));
        }
    }
}
