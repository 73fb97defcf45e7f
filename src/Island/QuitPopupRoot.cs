/*
 * Scene references the quit popup controller fills and listens to; BlockingBackground is the
 * backdrop whose taps close the popup.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Asks whether to leave the game.
    /// </summary>
    public class QuitPopupRoot : PopupSceneRoot<QuitPopupRoot, QuitPopupController>
    {
        public PointerListener BlockingBackground;
        public Button QuitButton;
        public Button CancelButton;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI QuitButtonText;
        public TextMeshProUGUI CancelButtonText;
    }
}
