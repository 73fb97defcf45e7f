/*
 * Calls Init on the injected LocalNotificationService without recording a breadcrumb first.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitLocalNotificationServiceCommand : ICommand
	{
		[Inject]
		public LocalNotificationService LocalNotificationService { private get; set; }

		public void Execute()
		{
			LocalNotificationService.Init();
		}
	}
}
