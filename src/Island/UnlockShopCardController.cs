/*
 * Card controller for newly unlocked items. It fills in the name, locked label and remaining-stars
 * text. Once the item image has loaded, it sets the animator's IsReady flag. If the image loads
 * while the card is disabled, the flag waits until OnEnable. The animator is switched off on
 * disable and back on at each Update.
 */
using TMPro;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class UnlockShopCardController : DefaultShopCardController
    {
        private static readonly int IsReadyParameter = Animator.StringToHash("IsReady");

        /// <summary>
        /// Set when the image finished loading while disabled; cleared once the trigger fires.
        /// </summary>
        private bool shouldTriggerAnimation;

        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        public override bool stayActive
        {
            get { return true; }
        }

        private UnlockShopCard view
        {
            get { return View as UnlockShopCard; }
            
        }
        
        public override void Update(IsoItemConfig config)
        {
            base.Update(config);
            InitLockedText(config);
            view.UnlockAnimator.enabled = true;
        }

        public override void OnEnable()
        {
            if (shouldTriggerAnimation)
            {
                TriggerUnlockAnimation();
            }
        }

        public override void OnDisable()
        {
            view.UnlockAnimator.enabled = false;
        }

        private void InitLockedText(IsoItemConfig config)
        {
            view.ItemName.text = LocalisationService.GetIsoItemName(config.Id);
            view.LockedText.text = LocalisationService.GetText("popup.shop.locked_button");
            // Stars still needed, clamped at zero. For example, if 40 are required and 55 are
            // earned it shows 0; with 25 earned it shows 15.
            view.StarsText.text = LocalisationService.GetText("popup.shop.stars_needed", new object[] {
                "icon_stars", TextMeshProConstants.Stars.ToFormattedString(), "amount", Mathf.Max(0, config.Unlock.Stars - SceneStateService.TotalStars) });
        }

        protected override void OnImageLoaded()
        {
            base.OnImageLoaded();
            if (Enabled)
            {
                TriggerUnlockAnimation();
            }
            else
            {
                shouldTriggerAnimation = true;
            }
        }

        private void TriggerUnlockAnimation()
        {
            view.UnlockAnimator.SetBool(IsReadyParameter, true);
            shouldTriggerAnimation = false;
        }
    }
}
