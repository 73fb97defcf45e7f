using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The coins won in the round, with the perfect bonus shown apart when the round earned it.
    /// </summary>
    public class CoinRewardView : MonoBehaviour
    {
        public TextMeshProUGUI CoinsText;
        public GameObject PerfectBonusContainer;
        public TextMeshProUGUI PerfectBonusText;
    }
}
