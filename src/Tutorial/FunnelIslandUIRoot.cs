/*
 * Scene root holding the funnel island UI's shop and play button animators, their glow animators
 * and the shop icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelIslandUIRoot : SceneRoot<FunnelIslandUIRoot, FunnelIslandUIController> 
    {
        public Animator ShopButtonGlowAnimator;
        public Animator ShopButtonAnimator;
        
        public Animator PlayButtonGlowAnimator;
        public Animator PlayButtonAnimator;

        public Image ShopButtonIcon;
    }
}
