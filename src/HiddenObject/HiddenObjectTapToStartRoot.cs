/*
 * References to the tap-to-start overlay's start button and description text, which its controller
 * uses.
 */
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class HiddenObjectTapToStartRoot : SceneRoot<HiddenObjectTapToStartRoot, HiddenObjectTapToStartController>
    {
        public Button StartButton;

        public TMPro.TextMeshProUGUI DescriptionText;
    }
}
