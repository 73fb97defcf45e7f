/*
 * Scene root exposing the energy discount bubble's text label and its fade animator.
 */
using TMPro;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelEnergyDiscountRoot : SceneRoot<FunnelEnergyDiscountRoot, FunnelEnergyDiscountController>
    {
        public TextMeshProUGUI FunnelText;
        public Animator SpeechBubbleAnimator;
    }
}
