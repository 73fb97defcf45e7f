using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// The energy a scene costs, floated off the button that starts it.
    /// </summary>
    public class EnergyCostView : MonoBehaviour
    {
        public TextMeshProUGUI CostText;
        public CanvasGroup CanvasGroup;
    }
}
