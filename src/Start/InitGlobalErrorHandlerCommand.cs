/*
 * Takes the GlobalErrorHandler singleton, fills its injected members through the injector, and
 * then initializes it.
 */
using strange.extensions.injector.api;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitGlobalErrorHandlerCommand : ICommand
	{
		[Inject]
		public IInjector Injector { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init global error handler");
			var globalErrorHandler = GlobalErrorHandler.Instance;
			// Inject must run before Init, so any injected members are already set when Init uses
			// them.
			Injector.Inject(globalErrorHandler);
			globalErrorHandler.Init();
		}
	}
}
