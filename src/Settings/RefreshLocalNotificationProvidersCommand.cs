/*
 * Clears and re-creates the local notification providers; SettingsAdvancedController runs it after
 * every notification toggle change.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Settings {
	public class RefreshLocalNotificationProvidersCommand : ICommand {
		[Inject] public LocalNotificationService LocalNotificationService { private get; set; }

		public void Execute() {
			LocalNotificationService.ClearProviders();
			LocalNotificationService.InitProviders();
		}
	}
}
