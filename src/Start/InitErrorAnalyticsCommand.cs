/*
 * Calls Init on the injected IErrorAnalyticsService and does nothing else.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitErrorAnalyticsCommand : ICommand
	{

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.Init();
		}
	}
}
