using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// After the last item's animation the game UI goes and the highscore screen shows the round's
    /// result.
    /// </summary>
    public class ShowSceneFinishedCommand : ICommand
    {
        [Inject] public HiddenObjectUIController HiddenObjectUIController { private get; set; }
        [Inject] public SceneHighscoreController SceneHighscoreController { private get; set; }

        public void Execute()
        {
            HiddenObjectUIController.HideUI(true);
            SceneHighscoreController.Show();
        }
    }
}
