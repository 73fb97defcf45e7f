/*
 * Shows a purchase error from two localisation keys and lets the caller wait until the player
 * dismisses it. The coroutine from Init runs the base setup, the display and the listeners, then
 * waits on a completion signal that only closing sets.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.PurchaseFailed
{
    /// <summary>
    /// Tells the player why a purchase did not go through; Init ends when the popup is closed.
    /// </summary>
    public class PurchaseFailedPopupController : PopupSceneController<PurchaseFailedPopupController, PurchaseFailedPopupRoot>
    {
        private WaitForCompletion waitForClose;

        public IEnumerator Init(string titleKey, string messageKey)
        {
            // A fresh signal for each Init, so an earlier close cannot end this wait.
            waitForClose = new WaitForCompletion();

            SceneRoot.TitleText.text = LocalisationService.GetText(titleKey);
            SceneRoot.BodyText.text = LocalisationService.GetText(messageKey);
            SceneRoot.OkayButtonText.text = LocalisationService.GetText("popup.purchase_failed.button");

            return base.Init()
                .ContinueWith(() => Display())
                .ContinueWith(() => AddListeners())
                .ContinueWith(() => waitForClose.Await());
        }

        protected override void AddListeners()
        {
            base.AddListeners();
            SceneRoot.OkayButton.onClick.AddListener(OnCloseAction);
        }

        protected override void RemoveListeners()
        {
            base.RemoveListeners();
            SceneRoot.OkayButton.onClick.RemoveListener(OnCloseAction);
        }

        protected override void OnCloseAction()
        {
            base.OnCloseAction();
            // Completed after the base close, which ends the caller's wait from Init.
            waitForClose.Complete();
        }
    }
}
