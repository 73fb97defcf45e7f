/*
 * Controls the advanced settings panel. Init binds four notification toggles to
 * SettingsStateService, fills their localised labels, shows a time travel clock while time travel
 * is simulated, shows language selection only in the CI environment, and sets up a GPGS button
 * that signs in or out through AchievementService. Each toggle change is saved through
 * GameStateService and then the notification providers are rebuilt. Dispose unhooks the toggles
 * and stops the per-second clock.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Services.Commands;
using Alsanor.Coroutines;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.Settings {
	public class SettingsAdvancedController : SettingsPanelController {
		private readonly SettingsAdvancedRoot view;
		/// <summary>
		/// Per-second clock subscription; stays null unless time travel is active when Init runs.
		/// </summary>
		private IDisposable scheduledAction;

		[Inject] public SettingsStateService SettingsStateService { private get; set; }
		[Inject] public IGameStateService    GameStateService    { private get; set; }

		[Inject] public TimeTravelStateService TimeTravelStateService { private get; set; }

		[Inject] public IScheduler Scheduler { private get; set; }

		[Inject] public PopupLoader PopupLoader { private get; set; }

		[Inject] public IAchievementService AchievementService { private get; set; }

		public SettingsAdvancedController(SettingsAdvancedRoot view) : base(view.gameObject) {
			this.view = view;
		}

		public override void Init() {
			InitNotificationToggles();
			InitTexts();
			InitTimeTravelPanel();
			InitLanguageSelection();
			InitGPGSButton();
		}
		
		public override void Dispose() {
			view.EnergyRefillNotificationToggle .Toggle.onValueChanged.RemoveAllListeners();
			view.UpgradeFinishedNotificationToggle.Toggle.onValueChanged.RemoveAllListeners();
			view.CoinsNotificationToggle          .Toggle.onValueChanged.RemoveAllListeners();
			view.RetentionNotificationToggle      .Toggle.onValueChanged.RemoveAllListeners();
			scheduledAction                       .SafeDispose();
		}

		private void InitNotificationToggles() {
			// isOn is set before the listener is added, so loading the stored value does not
			// trigger a save.
			view.EnergyRefillNotificationToggle.Toggle.isOn
				= SettingsStateService.GetEnergyRefillNotificationEnabled();
			view.EnergyRefillNotificationToggle
			    .Toggle
			    .onValueChanged
			    .AddListener(
				    value => OnNotificationSettingChanged(
					    value,
					    SettingsStateService.SetEnergyRefillNotificationEnabled
				    )
			    );

			view.UpgradeFinishedNotificationToggle.Toggle.isOn
				= SettingsStateService.GetUpgradeFinishedNotificationEnabled();
			view.UpgradeFinishedNotificationToggle.Toggle.onValueChanged.AddListener(
			     value => OnNotificationSettingChanged(
				     value,
				     SettingsStateService.SetUpgradeFinishedNotificationEnabled
			     )
			 );

			view.CoinsNotificationToggle.Toggle.isOn
				= SettingsStateService.GetCoinsReadyNotificationEnabled();
			view.CoinsNotificationToggle.Toggle.onValueChanged.AddListener(
			     value => OnNotificationSettingChanged(
				     value,
				     SettingsStateService.SetCoinsReadyNotificationEnabled
			     )
			 );

			view.RetentionNotificationToggle.Toggle.isOn
				= SettingsStateService.GetRetentionNotificationEnabled();
			view.RetentionNotificationToggle.Toggle.onValueChanged.AddListener(
			     value => OnNotificationSettingChanged(
				     value,
				     SettingsStateService.SetRetentionNotificationEnabled
			     )
			 );
		}

		/// <summary>
		/// setter is one of SettingsStateService's Set...Enabled methods; it runs inside Save so
		/// the change is persisted, then RefreshLocalNotificationProvidersCommand clears and
		/// re-inits the providers.
		/// </summary>
		private void OnNotificationSettingChanged(bool status, Action<bool> setter) {
			GameStateService.Save(() => setter(status));
			InjectionFactory.Create<RefreshLocalNotificationProvidersCommand>().Execute();
		}

		private void InitTexts() {
			view.NotificationsTitleText.text = LocalisationService.GetText("popup.settings.notifications.title");
     
			view.EnergyRefillNotificationToggle  .Text.text = LocalisationService.GetText("popup.settings.notifications.energy");
			view.UpgradeFinishedNotificationToggle.Text.text = LocalisationService.GetText("popup.settings.notifications.timer");
			view.CoinsNotificationToggle         .Text.text = LocalisationService.GetText("popup.settings.notifications.coins");
			view.RetentionNotificationToggle     .Text.text = LocalisationService.GetText("popup.settings.notifications.reminders");
		}
		
		private void InitTimeTravelPanel() {
			bool isSimulatingTimeTravel = TimeTravelStateService.IsTravellingInTime();
			// The panel is shown only while TimeTravelStateService reports time travel.
			view.TimeTravelPanel.SetActive(isSimulatingTimeTravel);
			if(isSimulatingTimeTravel) {
				// Filled once immediately so the text is correct before the first scheduled tick.
				UpdateTimeText();
				scheduledAction = Scheduler.ScheduleSecond(GetType().ToString(), UpdateTimeText);
			}
		}

		private void UpdateTimeText() {
			// Shows the session count and the scheduler's current UTC time in the full date-time
			// pattern, for example "Time Travel (3): " followed by that date and time.
			view.TimeTravelText.text = $"Time Travel ({TimeTravelStateService.GetSessionCount()}): {Scheduler.UtcNow:F}";
		}

		private void InitLanguageSelection() {
			// Button and label are visible only in the CI environment, though the click listener
			// is added in every environment.
			var isCi = AppEnvironment.GetCurrent() == AppEnvironment.CI;
			view.LanguageSelectionButton.gameObject.SetActive(isCi);
			view.LanguageSelectionText.gameObject.SetActive  (isCi);
			// Label uses the current language's ToString form, the same text the selection popup
			// rows show.
			view.LanguageSelectionText.text = LocalisationService.CurrentLanguage.ToString();

			view.LanguageSelectionButton.onClick.AddListener(OnLanguageSelection);
		}
		
		private void InitGPGSButton() {
			view.GPGSButton.gameObject.SetActive(true);
			view.GPGSText.text = AchievementService.IsAuthenticated()
				? LocalisationService.GetText("popup.social.logout")
				: LocalisationService.GetText("popup.social.login");
			// Clearing before adding keeps exactly one listener when OnGPGSButton calls this again
			// after a sign-out or sign-in.
			view.GPGSButton.onClick.RemoveAllListeners();
			view.GPGSButton.onClick.AddListener(OnGPGSButton);
		}

		private void OnLanguageSelection() {
			PopupLoader.Load<LanguageSelectionPopupRoot, LanguageSelectionPopupController>(
				LoadSceneMode.Additive
			);
		}
		
		private void OnGPGSButton() {
			// Listeners are removed first so further taps do nothing until InitGPGSButton rebinds
			// the button.
			view.GPGSButton.onClick.RemoveAllListeners();
			if (AchievementService.IsAuthenticated()) {
				AchievementService.SignOut();
				InitGPGSButton();
			} else {
				// Authentication runs as a coroutine; once it finishes, the button label and
				// listener are rebuilt, then all achievements are updated.
				CoroutinesExtension.StartAndCatch(
					AchievementService.Authenticate()
						.ContinueWith(() => {
							           InitGPGSButton();
						           }
						          )
						      .ContinueWith(() => {
							                    AchievementService.UpdateAllAchievements();
						                    }
						                   )
				);
			}
		}
	}
}
