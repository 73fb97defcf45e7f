/*
 * Init leaves the screen hidden, fills its three texts from the localisation service and hooks the
 * two buttons to OnContinue and OnQuit. The screen only appears once Display is called, and
 * Dispose unhooks the buttons again. Continue hides the screen, brings the game UI back with its
 * show animation and resumes the scoring, the bonus bar and the hint button. Quit hides the screen
 * and starts the island load as a coroutine whose errors are caught.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The pause screen over a running round: continue picks the round up where it stopped, quit
    /// leaves the scene for the island without finishing it.
    /// </summary>
    public class HiddenObjectPauseController : SceneController<HiddenObjectPauseController, HiddenObjectPauseRoot>
    {
        [Inject] public SceneScoring SceneScoring { private get; set; }
        [Inject] public BonusBarViewController BonusBarViewController { private get; set; }
        [Inject] public HintButtonViewController HintButtonViewController { private get; set; }
        [Inject] public HiddenObjectUIController HiddenObjectUIController { private get; set; }
        [Inject] public HiddenObjectController HiddenObjectController { private get; set; }

        public override IEnumerator Init()
        {
            SceneRoot.gameObject.SetActive(false);
            SceneRoot.TitleText.text = LocalisationService.GetText("ho.pause.title");
            SceneRoot.ContinueButtonText.text = LocalisationService.GetText("ho.pause.continue_button");
            SceneRoot.QuitButtonText.text = LocalisationService.GetText("ho.pause.quit_button");
            SceneRoot.ContinueButton.onClick.AddListener(OnContinue);
            SceneRoot.QuitButton.onClick.AddListener(OnQuit);
            return base.Init();
        }

        public override void Dispose()
        {
            // RemoveAllListeners drops every listener on these buttons, not only the two added in
            // Init.
            SceneRoot.ContinueButton.onClick.RemoveAllListeners();
            SceneRoot.QuitButton.onClick.RemoveAllListeners();
            base.Dispose();
        }

        public void Display()
        {
            SceneRoot.gameObject.SetActive(true);
        }

        /// <summary>
        /// Nothing in this class turns the quit button back on, so once hidden it stays hidden for
        /// this controller's life.
        /// </summary>
        public void HideQuitButton()
        {
            SceneRoot.QuitButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The reverse of PauseHiddenObjectGameplayCommand.
        /// </summary>
        private void OnContinue()
        {
            SceneRoot.gameObject.SetActive(false);
            // DisplayUI(true) activates the UI container before firing the show trigger, so the
            // animation plays on a visible container.
            HiddenObjectUIController.DisplayUI(true);
            SceneScoring.Resume();
            BonusBarViewController.Resume();
            HintButtonViewController.Resume();
        }

        private void OnQuit()
        {
            SceneRoot.gameObject.SetActive(false);
            // The pause screen does not wait for the island load; LoadIsland runs on its own
            // through StartAndCatch.
            HiddenObjectController.LoadIsland().StartAndCatch();
        }
    }
}
