/*
 * Controls the basic settings panel. Init localises labels, maps the stored music and effect
 * volumes onto the sliders, hooks slider changes, creates the help and connect button
 * sub-controllers, and fills the user id, version and Facebook name texts before calling
 * base.Init. A slider change is saved through GameStateService only when the volume actually
 * differs. Dispose unhooks the sliders and disposes both sub-controllers.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Settings {
	public class SettingsBasicController : SettingsPanelController {
		private SettingsBasicRoot view;

		private HelpButtonViewController    helpButtonViewController;
		private ConnectButtonViewController connectButtonViewController;

		[Inject] public AudioService        AudioService        { private get; set; }
		[Inject] public IGameStateService   GameStateService   { private get; set; }
		[Inject] public ClientConfigService ClientConfigService { private get; set; }
		[Inject] public IFacebookService    FacebookService     { private get; set; }

		public SettingsBasicController(SettingsBasicRoot view) : base(view.gameObject) {
			this.view = view;
		}

		public override void Init() {
			view.MusicLabel.text     = LocalisationService.GetText("popup.settings.music");
			view.SfxLabel.text       = LocalisationService.GetText("popup.settings.sound");
			view.HelpButtonText.text = LocalisationService.GetText("popup.settings.faq");

			// Volume is scaled by the slider range: a volume of 0.5 on a slider with maxValue 10
			// sets the value 5.
			view.MusicSlider.value = AudioService.MusicVolume * view.MusicSlider.maxValue;
			view.SFXSlider.value   = AudioService.SFXVolume * view.SFXSlider.maxValue;

			// Added after the values are set, so initialising the sliders does not save.
			view.MusicSlider.onValueChanged.AddListener(OnMusicSliderChanged);
			view.SFXSlider.onValueChanged  .AddListener(OnFxSliderChanged);

			InitHelpButtonViewController();
			InitConnectButtonViewController();
			InitTexts();

			base.Init();
		}

		private void InitHelpButtonViewController() {
			helpButtonViewController = InjectionFactory.Create<HelpButtonViewController>();
			helpButtonViewController.Init(view.HelpButton, view.HelpTouchInteractionReceiver);
		}

		private void InitConnectButtonViewController() {
			connectButtonViewController = InjectionFactory.Create<ConnectButtonViewController>();
			connectButtonViewController.Init(view.ConnectButton, view.ConnectButtonText);
		}

		private void InitTexts() {
			string userId = Authentication.GetUserContext().user_id;
			// Inserts a dash after every 4 characters unless they end the string: "abcdefghij"
			// becomes "abcd-efgh-ij" and "abcdefgh" becomes "abcd-efgh".
			userId = System.Text.RegularExpressions.Regex.Replace(userId, ".{4}(?!$)", "$0-");
			view.SbsUserIdText.text = string.Format("user id: {0}", userId);
			
			view.VersionText.text = string.Format("{0} ({1}, build {2})",
				ClientConfigService.LocalVersion,
				ClientConfigService.GetAndroidVersionCode(),
				ClientConfigService.BuildNumber);

			var fbName = FacebookService.FacebookName();
			if (!fbName.IsNullOrEmpty()) {
				view.FBNameText.text = LocalisationService.GetText("popup.social.connectedas", "fbname", fbName);
			} else {
				// An empty or null name is copied as is, leaving the label without a name.
				view.FBNameText.text = fbName;
			}
		}

		public void OnMusicSliderChanged(float value) {
			float newValue = value / view.MusicSlider.maxValue;
			// Saving only on a real change avoids a write when the slider reports the same volume.
			if(newValue != AudioService.MusicVolume) {
				GameStateService.Save(() => {
					AudioService.SetMusicVolume(newValue);
				});
			}
		}

		public void OnFxSliderChanged(float value) {
			float newValue = value / view.SFXSlider.maxValue;
			if(newValue != AudioService.SFXVolume) {
				GameStateService.Save(() => {
					AudioService.SetSfxVolume(newValue);
				});
			}
		}

		public override void Dispose() {
			view.MusicSlider.onValueChanged.RemoveAllListeners();
			view.SFXSlider.onValueChanged.RemoveAllListeners();
			helpButtonViewController.SafeDispose();	
			connectButtonViewController.SafeDispose();
		}
	}
}
