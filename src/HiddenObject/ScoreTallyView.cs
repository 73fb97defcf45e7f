/*
 * Text fields for the running center score and for the title and value of each of the four tally
 * rows, filled by ScoreTallyViewController.
 */
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Alsanor.Adv5.HiddenObject
{
    public  class ScoreTallyView : MonoBehaviour
    {
        public TextMeshProUGUI ScoreText;
        public TextMeshProUGUI BaseScoreTitle;
        public TextMeshProUGUI BaseScoreSubtitle;
        public TextMeshProUGUI AccuracyBonusTitle;
        public TextMeshProUGUI AccuracyBonusSubtitle;
        public TextMeshProUGUI TimeBonusTitle;
        public TextMeshProUGUI TimeBonusSubtitle;
        public TextMeshProUGUI HintBonusTitle;
        public TextMeshProUGUI HintBonusSubtitle;
    }
}
