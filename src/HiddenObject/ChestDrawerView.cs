using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The chests found in the round, one slot each: the chest, and what was in it.
    /// </summary>
    public class ChestDrawerView : MonoBehaviour
    {
        public Animator Animator;
        public Image[] ChestImages;
        public Image[] RewardImages;
        public TextMeshProUGUI[] RewardTexts;
    }
}
