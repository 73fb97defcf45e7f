/*
 * Drives the shop and play button highlights on the funnel island UI. A highlight fires the
 * display trigger, sets the highlighted flag and adds a sprite highlight effect. FadeOutShopButton
 * clears the flag and removes the effect from the shop button.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelIslandUIController : SceneController<FunnelIslandUIController, FunnelIslandUIRoot>
    {
        private readonly int ButtonHighlightedParameter = Animator.StringToHash("highlighted");
        private readonly int ButtonHighlightDisplay = Animator.StringToHash("display");

        public void HighlightShopButton()
        {
            SceneRoot.ShopButtonGlowAnimator.SetTrigger(ButtonHighlightDisplay);
            SceneRoot.ShopButtonGlowAnimator.SetBool(ButtonHighlightedParameter, true);
            SpriteEffectFactory.AddButtonHighlight(SceneRoot.ShopButtonIcon.gameObject);
        }

        public void FadeOutShopButton()
        {
            SceneRoot.ShopButtonGlowAnimator.SetBool(ButtonHighlightedParameter, false);
            SpriteEffectFactory.RemoveButtonHighlight(SceneRoot.ShopButtonIcon.gameObject);
        }

        public void HighlightPlayButton()
        {
            SceneRoot.PlayButtonGlowAnimator.SetTrigger(ButtonHighlightDisplay);
            SceneRoot.PlayButtonGlowAnimator.SetBool(ButtonHighlightedParameter, true);
            // The effect goes on the play button animator's object, whereas the shop button uses
            // its icon image.
            SpriteEffectFactory.AddButtonHighlight(SceneRoot.PlayButtonAnimator.gameObject);
        }
    }
}
