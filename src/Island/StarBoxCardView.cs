using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// A star box card, with a back shown until it is flipped and a front showing the reward.
    /// </summary>
    public class StarBoxCardView : MonoBehaviour
    {
        public Canvas canvas;
        public CanvasGroup CanvasGroup;
        public Button CardButton;
        public GameObject Back;
        public GameObject Front;
        public Image RewardImage;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI AmountText;
    }
}
