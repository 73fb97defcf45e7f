using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The results screen: the score tally, the star bar with its tooltip, the clue hint, the coins
    /// and the chests won. Its animator sends the events the tally waits for.
    /// </summary>
    public class HighscoreView : MonoBehaviour
    {
        public Animator HighscoreAnimator;
        public AnimationEventDispatcher AnimationEventDispatcher;
        public StarView[] StarBar;
        public StarTooltipView StarToolTip;
        public HighscoreClueView ClueView;
        public ScoreTallyView ScoreTally;
        public CoinRewardView CoinReward;
        public ChestDrawerView ChestDrawer;
        public Image glow;
    }
}
