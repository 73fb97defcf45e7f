/*
 * Play button view with an energy discount badge, which PlayButtonViewController shows and fills
 * from the remaining discount time.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class PlayButtonView : NotificationButtonView
    {
        public GameObject EnergyDiscountBadgeContainer;
        public Image EnergyDiscountBadgeFill;
    }
}
