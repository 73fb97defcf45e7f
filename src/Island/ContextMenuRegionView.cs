/*
 * Holds the title and body texts and the cancel and popup buttons of the region context menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuRegionView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public TextMeshProUGUI BodyText = null;
		public Button CancelButton = null;
		public Button PopupButton = null;
	}
}
