/*
 * Holds the inspector references for the photobook page's requirement block: title, description,
 * counter text and checkmark.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class PhotobookRequirementsView : MonoBehaviour
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI DescriptionText;
        public Image RequirementProgress;
        public Image RequirementCheckmark;
        public TextMeshProUGUI RequirementCounterText;
    }
}
