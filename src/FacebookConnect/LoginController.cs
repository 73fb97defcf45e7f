using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.FacebookConnect
{
    /// <summary>
    /// Shows the title screen: with its buttons to let the player choose Facebook or guest play,
    /// or empty as the backdrop of the game state merge popup.
    /// </summary>
    public class LoginController : SceneController<LoginController, LoginRoot>
    {
        private WaitForCompletion<bool> choice;

        public void DisplayEmpty()
        {
            SceneRoot.gameObject.SetActive(true);
            SceneRoot.Buttons.SetActive(false);
        }

        /// <summary>
        /// Ends with true when the player chose Facebook, false for guest play.
        /// </summary>
        public IEnumerator<bool> DisplayAndAwaitChoice()
        {
            choice = new WaitForCompletion<bool>();
            SceneRoot.gameObject.SetActive(true);
            SceneRoot.Buttons.SetActive(true);
            SceneRoot.FacebookButtonText.text = LocalisationService.GetText("login.facebook_button");
            SceneRoot.PlayButtonText.text = LocalisationService.GetText("login.play_button");
            SceneRoot.FacebookButton.onClick.AddListener(() => Choose(true));
            SceneRoot.PlayButton.onClick.AddListener(() => Choose(false));
            return choice.Await();
        }

        public override void Dispose()
        {
            SceneRoot.FacebookButton.onClick.RemoveAllListeners();
            SceneRoot.PlayButton.onClick.RemoveAllListeners();
            base.Dispose();
        }

        private void Choose(bool withFacebook)
        {
            SceneRoot.FacebookButton.onClick.RemoveAllListeners();
            SceneRoot.PlayButton.onClick.RemoveAllListeners();
            choice.Complete(withFacebook);
        }
    }
}
