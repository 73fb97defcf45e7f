/*
 * Holds the pause screen's title, its continue and quit buttons and their labels, which the pause
 * controller fills and hooks up in Init.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class HiddenObjectPauseRoot : SceneRoot<HiddenObjectPauseRoot, HiddenObjectPauseController>
    {
        public TextMeshProUGUI TitleText;
        public Button ContinueButton;
        public TextMeshProUGUI ContinueButtonText;
        public Button QuitButton;
        public TextMeshProUGUI QuitButtonText;
    }
}
