using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// One resource counter of the HUD; Groups lists the HUD groups it is shown in.
    /// </summary>
    public class ResourceHudView : MonoBehaviour
    {
        public TextMeshProUGUI AmountText;
        public Image Icon;
        public Animator IconAnimator;
        public CanvasGroup CanvasGroup;
        public List<HudGroupType> Groups = new List<HudGroupType>();
    }
}
