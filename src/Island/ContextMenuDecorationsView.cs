/*
 * Holds the title and flowers labels and the close and sell buttons that the decorations
 * controller fills and wires.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuDecorationsView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public TextMeshProUGUI FlowersText = null;
		public Button CloseButton = null;
		public Button SellButton = null;
	}
}
