/*
 * Scene references for the Facebook reward screen: the canvas group that is faded, the title and
 * claim labels, and the claim button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.FacebookConnect
{
    public class FacebookConnectRewardRoot : SceneRoot<FacebookConnectRewardRoot, FacebookConnectRewardController>
    {
        public CanvasGroup RootCanvasGroup;
        
        public TextMeshProUGUI TitleText;
        public Button ClaimButton;
        public TextMeshProUGUI ClaimText;
    }
}
