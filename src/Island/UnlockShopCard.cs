/*
 * Card view that adds the stars-needed and locked-label texts plus an animator for the unlock
 * reveal.
 */
using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
    public class UnlockShopCard : DefaultShopCard
    {
        public TextMeshProUGUI StarsText;
        public TextMeshProUGUI LockedText;

        public Animator UnlockAnimator;
    }
}
