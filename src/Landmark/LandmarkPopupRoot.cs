using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// The landmark popup: the steps of the current level, what can be done now and the buttons
    /// for it.
    /// </summary>
    public class LandmarkPopupRoot : PopupSceneRoot<LandmarkPopupRoot, LandmarkPopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;

        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI BodyText;

        public Button RenovateButton;
        public TextMeshProUGUI RenovateButtonText;
        public Button WatchAdButton;
        public TextMeshProUGUI WatchAdButtonText;
        public Button UpgradeButton;
        public TextMeshProUGUI UpgradeButtonText;

        public Image LandmarkIcon;
        public Image IconLoadingProgress;

        public SequenceListView SequenceListView;
    }
}
