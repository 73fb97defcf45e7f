/*
 * Manages the Facebook connect button on the basic settings panel. Init labels it logout or
 * connect from the current login state, shows it and binds the click. A click either logs out and
 * deletes the user or starts a login, then closes settings. Dispose removes the click listeners.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Services.Commands;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Settings {
	public class ConnectButtonViewController : IDisposable {
		[Inject] public IFacebookService       FacebookService       { private get; set; }
		[Inject] public InjectionFactory       InjectionFactory      { private get; set; }
		[Inject] public LocalisationService    LocalisationService   { private get; set; }
		[Inject] public SettingsController     SettingsController    { private get; set; }
		
		private UnityEngine.UI.Button button;

		public void Init(
			UnityEngine.UI.Button button,
			TMPro.TextMeshProUGUI text
		) {
			this.button = button;
			InitText(text);
			InitButton();
		}

		public void Dispose() {
			button.onClick.RemoveAllListeners();
		}

		private void InitText(TMPro.TextMeshProUGUI text) {
			// The label is chosen once in Init and is not refreshed while the panel stays open.
			if(FacebookService.IsLoggedIn()) {
				text.text = LocalisationService.GetText("popup.social.logout");
			} else {
				text.text = LocalisationService.GetText("popup.social.connect");
			}
		}

		private void InitButton() {
			button.gameObject.SetActive(true);
			button.onClick.AddListener(OnConnectButton);
		}

		private void OnConnectButton() {
			if(FacebookService.IsLoggedIn()) {
				InjectionFactory.Create<LogoutFromFacebookAndDeleteUserCommand>().Execute()
				                .StartAndCatch();
			} else {
				// Both commands' coroutines are started through StartAndCatch and not awaited, so
				// settings closes straight away.
				InjectionFactory.Create<LoginWithFacebookCommand>(TrackingValues.Facebook.SourceSettings)
				                .Execute().StartAndCatch();
			}
			SettingsController.Close();
		}
	}
}
