using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The screen after a round: the results, the leaderboard, and the buttons back to the island
    /// and to play again. A tap on the skip area skips the running animation.
    /// </summary>
    public class SceneHighscoreRoot : SceneRoot<SceneHighscoreRoot, SceneHighscoreController>
    {
        public HighscoreView HighscoreView;
        public LeaderboardView LeaderboardView;
        public Button SkipButton;
        public Button IslandButton;
        public TextMeshProUGUI IslandButtonText;
        public Button CloseButton;
        public Button ReplayButton;
        public Animator ReplayButtonAnimator;
        public TextMeshProUGUI ReplayButtonText;
    }
}
