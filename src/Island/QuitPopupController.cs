/*
 * Fills the quit popup's texts, then after the base init displays the popup and only then attaches
 * listeners, so no button acts before it is shown. Quit removes all listeners before running the
 * save-and-quit command, so a second tap cannot start it again. Cancel and a backdrop tap both
 * close via the base close action.
 */
using System.Collections;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Shown for the back button on the island: quitting saves the game first, cancelling closes
    /// the popup.
    /// </summary>
    public class QuitPopupController : PopupSceneController<QuitPopupController, QuitPopupRoot>
    {
        public override IEnumerator Init()
        {
            SceneRoot.TitleText.text = LocalisationService.GetText("popup.quit.title");
            SceneRoot.QuitButtonText.text = LocalisationService.GetText("popup.quit.quit_button");
            SceneRoot.CancelButtonText.text = LocalisationService.GetText("popup.quit.cancel_button");

            return base.Init().ContinueWith(() => Display()).ContinueWith(() => AddListeners());
        }

        protected override void AddListeners()
        {
            SceneRoot.QuitButton.onClick.AddListener(OnQuitButton);
            SceneRoot.CancelButton.onClick.AddListener(OnCloseAction);
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            // RemoveAllListeners clears every handler on these events, including any added outside
            // AddListeners.
            SceneRoot.QuitButton.onClick.RemoveAllListeners();
            SceneRoot.CancelButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        private void OnQuitButton()
        {
            RemoveListeners();
            InjectionFactory.Create<SaveAndQuitGameCommand>().Execute();
        }
    }
}
