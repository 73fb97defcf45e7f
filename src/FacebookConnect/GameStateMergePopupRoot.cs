using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.FacebookConnect
{
    /// <summary>
    /// Asks which progress to keep when the Facebook profile already belongs to another player.
    /// </summary>
    public class GameStateMergePopupRoot : PopupSceneRoot<GameStateMergePopupRoot, GameStateMergePopupController>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public Button LocalButton;
        public TextMeshProUGUI LocalButtonText;
        public Button RemoteButton;
        public TextMeshProUGUI RemoteButtonText;
    }
}
