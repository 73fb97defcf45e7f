/*
 * Holds the two buttons and message text that ConfirmPopupController wires up and shows.
 */
using UnityEngine;

namespace Alsanor.Adv5.Settings {
	public class ConfirmPopupRoot : MonoBehaviour {
		public UnityEngine.UI.Button           ConfirmButton;
		public UnityEngine.UI.Button           CancelButton;
		public TMPro.TextMeshProUGUI ConfirmText;
	}
}
