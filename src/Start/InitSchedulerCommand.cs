/*
 * Starts the scheduler from the last network response timestamp and then registers it with
 * LifeCycleService.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Start
{
    public class InitSchedulerCommand : ICommand 
    {
		[Inject]
		public IScheduler Scheduler { get; set; }

	    [Inject]
	    public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

	    [Inject]
		public LifeCycleService LifeCycleService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init scheduler");
			Scheduler.Init(Networking.LastResponseTimestamp);
			// Registration follows Init, so the life cycle service only receives a scheduler that
			// already has a time base.
			LifeCycleService.RegisterService(Scheduler);
		}
    }
}
