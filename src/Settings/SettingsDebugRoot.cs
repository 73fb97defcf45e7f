/*
 * Holds the scene references for the debug settings panel. SettingsDebugController reads these
 * fields to attach handlers, fill labels and build dropdown options.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Settings
{
	public class SettingsDebugRoot : MonoBehaviour
	{
		public Button HardReloadButton;
		public TMPro.TextMeshProUGUI HardReloadButtonText;

		public Button ErrorButton;
		public TMPro.TextMeshProUGUI ErrorButtonText;

		public Button ResetUserButton;
		public TMPro.TextMeshProUGUI ResetUserButtonText;

		public Button FontTestButton;

		public Button LocalisationTestButton;

		public Button NotificationLocalisationTestButton;

		public Button FloatingTextOffsetButton;

		public Button MaterialRewardsTestButton;

		public Button ChestDropTestButton;

		public Button HOGameplayAutoplayButton;
		public Button SessionAutoplayButton;

		public TMPro.TextMeshProUGUI HOGameplayAutoplayButtonText;

		public AutoplaySettings AutoPlaySettings;

		public TouchInteractionReceiver PuzzleButton;

		/// <summary>
		/// These are legacy UI Dropdowns, and the controller points each captionText at a Text
		/// child, while the button labels here use TextMeshPro.
		/// </summary>
		public Dropdown LocalisationHODropdown;
		public Dropdown SeasonalDropdown;

		public ConfirmPopupRoot ConfirmPopupRoot;

		public Dropdown VideoAdsNetworksDropdown;

        public Button LocalisationDevButton;
        public TMPro.TextMeshProUGUI LocalisationDevText;
        public Button VideoAdsButton;
        public TMPro.TextMeshProUGUI VideoAdsText;
        public Button ToggleTestModeButton;
        public TMPro.TextMeshProUGUI TestModeState;
        public Dropdown ChaptersDropdown;
    }
}
