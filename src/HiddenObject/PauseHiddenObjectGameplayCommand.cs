/*
 * Pauses a running round: it stops the hint button, bonus bar and scoring, hides the in-game UI
 * and shows the pause screen. It does nothing once the session has finished.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class PauseHiddenObjectGameplayCommand : ICommand
    {
        [Inject]
        public SceneScoring SceneScoring { get; set; }

        [Inject]
        public BonusBarViewController BonusBarViewController { get; set; }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { get; set; }

        [Inject]
        public HintButtonViewController HintButtonViewController { get; set; }

        [Inject]
        public SceneLoader SceneLoader { get; set; }

        [Inject]
        public HiddenObjectSession Session { get; set; }

        [Inject]
        public HiddenObjectPauseController HiddenObjectPauseController { private get; set; }

        public void Execute()
        {
            // After the scene is finished, no pause screen is shown over the finish flow.
            if (Session.FinishedScene) { return; }

            HintButtonViewController.Pause();
            BonusBarViewController.Pause();
            SceneScoring.Pause();
            HiddenObjectUIController.HideUI(true);
            HiddenObjectPauseController.Display();
        }
    }
}
