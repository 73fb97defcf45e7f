/*
 * Holds the labels and buttons of the landmark context menu, including a second upgrade button for
 * when video ads are offered and the glow image highlighted with it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuLandmarksView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public TextMeshProUGUI LevelText = null;
		public TextMeshProUGUI FlowersText = null;
		public TextMeshProUGUI BodyText = null;
		public Button CloseButton = null;
		public Button UpgradeButton = null;
		public Button UpgradeWithWatchAdButton = null;
		public Image WatchAdGlowImage = null;
	}
}
