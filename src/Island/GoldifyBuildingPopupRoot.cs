/*
 * Holds the popup's buttons and its background pointer listener, which the controller wires to
 * close or upgrade.
 */
using Alsanor.Adv5.Core;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class GoldifyBuildingPopupRoot : PopupSceneRoot<GoldifyBuildingPopupRoot, GoldifyBuildingPopupController>
	{
		public PointerListener BlockingBackground;
		public Button UpgradeButton;
		public Button OkayButton;
		public Button CloseButton;
	}
}
