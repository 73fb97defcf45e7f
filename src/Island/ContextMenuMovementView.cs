/*
 * Holds the title and the confirm and cancel buttons of the move context menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuMovementView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public Button ConfirmButton = null;
		public Button CancelButton = null;
	}
}
