/*
 * Holds the texts and buttons of the obstacle context menu and the animator whose IsConfirmActive
 * flag the controller toggles between taps of the clear button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuObstaclesView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public TextMeshProUGUI BodyText = null;
		public TextMeshProUGUI ClearButtonText = null;
		public TextMeshProUGUI CoinsText = null;
		public Button CloseButton = null;
		public Button ClearButton = null;
		public Animator ClearAnimator = null;
	}
}
