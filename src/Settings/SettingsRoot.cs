using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Settings
{
	/// <summary>
	/// Scene references for the settings popup: its three panels, the tab buttons that switch
	/// between them and the close button.
	/// </summary>
	public class SettingsRoot : PopupSceneRoot<SettingsRoot, SettingsController>
	{
		public SettingsBasicRoot BasicPanel;
		public SettingsAdvancedRoot AdvancedPanel;
		public SettingsDebugRoot DebugPanel;

		public Button BasicTabButton;
		public Button AdvancedTabButton;
		/// <summary>
		/// Shown only in the CI environment.
		/// </summary>
		public Button DebugTabButton;

		public Button CloseButton;
	}
}
