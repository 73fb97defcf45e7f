using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The upgrade popup of a building: the next level, the time it takes and the materials it
    /// needs.
    /// </summary>
    public class UpgradeBuildingPopupRoot : PopupSceneRoot<UpgradeBuildingPopupRoot, UpgradeBuildingPopupController>
    {
        public PointerListener BlockingBackground;
        public Button CloseButton;
        public Button UpgradeButton;
        public TextMeshProUGUI UpgradeButtonText;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI FlowersText;
        public TextMeshProUGUI DurationText;
        public List<MaterialRequirementView> MaterialViews = new List<MaterialRequirementView>();
    }
}
