/*
 * Holds the title, the confirm and cancel buttons and the confirm button's glow image of the
 * placement context menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuPlacementView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public Button ConfirmButton = null;
		public Image ConfirmButtonGlowImage = null;
		public Button CancelButton = null;
	}
}
