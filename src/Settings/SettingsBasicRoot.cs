/*
 * Unity component referencing the basic settings panel's widgets, which SettingsBasicController
 * fills and binds.
 */
using Alsanor.Adv5.Core;
using UnityEngine;

namespace Alsanor.Adv5.Settings {
	public class SettingsBasicRoot : MonoBehaviour {
		public TMPro.TextMeshProUGUI MusicLabel;
		public TMPro.TextMeshProUGUI SfxLabel;

		public UnityEngine.UI.Slider MusicSlider;
		public UnityEngine.UI.Slider SFXSlider;

		/// <summary>
		/// Both go to HelpButtonViewController.Init together.
		/// </summary>
		public NotificationButtonView         HelpButton;
		public TouchInteractionReceiver HelpTouchInteractionReceiver;
		public TMPro.TextMeshProUGUI            HelpButtonText;

		/// <summary>
		/// These three are filled once in SettingsBasicController.InitTexts.
		/// </summary>
		public TMPro.TextMeshProUGUI          SbsUserIdText;
		public TMPro.TextMeshProUGUI          VersionText;
		public TMPro.TextMeshProUGUI          FBNameText;

		public UnityEngine.UI.Button      ConnectButton;
		public TMPro.TextMeshProUGUI            ConnectButtonText;
	}
}
