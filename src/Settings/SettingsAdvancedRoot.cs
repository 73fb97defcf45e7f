/*
 * Unity component referencing the advanced settings panel's widgets, which
 * SettingsAdvancedController reads and binds.
 */
using UnityEngine;

namespace Alsanor.Adv5.Settings {
	public class SettingsAdvancedRoot : MonoBehaviour {
		public TMPro.TextMeshProUGUI NotificationsTitleText;

		public ToggleView EnergyRefillNotificationToggle;
		public ToggleView UpgradeFinishedNotificationToggle;
		public ToggleView CoinsNotificationToggle;
		public ToggleView RetentionNotificationToggle;
		
		
		public UnityEngine.UI.Button	LanguageSelectionButton;
		public TMPro.TextMeshProUGUI	LanguageSelectionText;
		public UnityEngine.UI.Button    GPGSButton;
		public TMPro.TextMeshProUGUI    GPGSText;
		public GameObject     TimeTravelPanel;
		public TMPro.TextMeshProUGUI      TimeTravelText;
	}

	/// <summary>
	/// Pairs a toggle with its label; the controller fills the label with localised text and binds
	/// the toggle to one notification setting.
	/// </summary>
	public class ToggleView : MonoBehaviour {
		public UnityEngine.UI.Toggle     Toggle;
		public TMPro.TextMeshProUGUI Text;
	}
}
