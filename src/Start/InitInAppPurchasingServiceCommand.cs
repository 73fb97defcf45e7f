/*
 * Adds an error analytics breadcrumb and then initializes the injected InAppPurchasingService,
 * which is bound by its concrete type rather than by an interface.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
    public class InitInAppPurchasingServiceCommand : ICommand 
    {
		[Inject]
		public InAppPurchasingService InAppPurchasingService { private get; set; }

	    [Inject]
	    public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init in-app purchasing service");
			InAppPurchasingService.Init();
		}
    }
}
