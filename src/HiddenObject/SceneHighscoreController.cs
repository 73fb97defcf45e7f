using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Shows the results of a finished round. The results screen is set up when the scene loads,
    /// so its star bar starts from the progress before the round; replaying sets it up again from
    /// the new progress. Replaying costs a scene's energy like playing from the scene browser.
    /// </summary>
    public class SceneHighscoreController : SceneController<SceneHighscoreController, SceneHighscoreRoot>
    {
        [Inject] public HiddenObjectController HiddenObjectController { private get; set; }
        [Inject] public EnergyStateService EnergyStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }

        private HighscoreViewController highscoreViewController;
        private LeaderboardViewController leaderboardViewController;
        private Future<object> playFuture;
        private bool isSequenceFinished;

        public override IEnumerator Init()
        {
            SceneRoot.gameObject.SetActive(false);

            highscoreViewController = InjectionFactory.Create<HighscoreViewController>();
            highscoreViewController.Init(SceneRoot.HighscoreView);
            leaderboardViewController = InjectionFactory.Create<LeaderboardViewController>();
            leaderboardViewController.Init(SceneRoot.LeaderboardView);

            SceneRoot.IslandButtonText.text = LocalisationService.GetText("ho.highscore.island_button");
            SceneRoot.ReplayButtonText.text = LocalisationService.GetText("ho.highscore.replay_button");
            SceneRoot.SkipButton.onClick.AddListener(OnSkip);
            SceneRoot.IslandButton.onClick.AddListener(OnIsland);
            SceneRoot.CloseButton.onClick.AddListener(OnIsland);
            SceneRoot.ReplayButton.onClick.AddListener(OnReplay);

            return base.Init();
        }

        public override void Dispose()
        {
            playFuture.SafeDispose();
            highscoreViewController.SafeDispose();
            SceneRoot.SkipButton.onClick.RemoveAllListeners();
            SceneRoot.IslandButton.onClick.RemoveAllListeners();
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.ReplayButton.onClick.RemoveAllListeners();
            base.Dispose();
        }

        public void Show()
        {
            isSequenceFinished = false;
            SceneRoot.gameObject.SetActive(true);
            leaderboardViewController.Show();
            playFuture = highscoreViewController.PlayAnimation()
                .ContinueWith(() => { isSequenceFinished = true; })
                .StartAndCatch();
        }

        /// <summary>
        /// Ends once the results have played to their end, skipped or not.
        /// </summary>
        public IEnumerator AwaitHighscoreSequence()
        {
            while (!isSequenceFinished)
            {
                yield return null;
            }
        }

        private void OnSkip()
        {
            highscoreViewController.Skip();
        }

        private void OnIsland()
        {
            HiddenObjectController.LoadIsland().StartAndCatch();
        }

        /// <summary>
        /// With too little energy nothing happens but the energy bar lighting up.
        /// </summary>
        private void OnReplay()
        {
            if (!EnergyStateService.HasEnoughEnergyToPlayScene())
            {
                Log.Info("Not enough energy to replay");
                ((EnergyHudViewController)HudViewControllerService.GetController(ResourceType.Energy)).Highlight();
                return;
            }

            GameStateService.Save(EnergyStateService.ConsumeEnergyForScene);
            HudViewControllerService.UpdateAllResources();

            playFuture.SafeDispose();
            SceneRoot.gameObject.SetActive(false);
            highscoreViewController.Replay();
            leaderboardViewController.Replay();
            HiddenObjectController.Replay().StartAndCatch();
        }
    }
}
