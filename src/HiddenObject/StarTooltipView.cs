/*
 * Fade group and percentage text for the star bar tooltip.
 */
using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    public class StarTooltipView : MonoBehaviour
    {
        public CanvasGroup CanvasGroup;
        public TextMeshProUGUI Text;
    }
}
