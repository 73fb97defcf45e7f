/*
 * Holds the references for the welcome offer button: the countdown text, the button, the Iso item
 * image, the fade group and the scaling container.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class WelcomeOfferButtonView : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public Button Button;
        public Image Item;
        public CanvasGroup CanvasGroup;
        public RectTransform ScalingContainer;
    }
}
