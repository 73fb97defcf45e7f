using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using NLog;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// Shows features by themselves when the player comes back to the island: the welcome offer
    /// opens while it runs and its reminder is due (SaleState.NextReminderTime; showing it pushes
    /// the reminder a day on).
    /// </summary>
    public class FeatureTriggerController
    {
        private const string WelcomeOfferSaleId = "sale.welcome.tier5";

        private readonly Log Log = NLog.Log.Logger<FeatureTriggerController>();

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public SaleStateService SaleStateService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        public void Trigger(TriggerOrigin origin)
        {
            if (SaleStateService.IsWelcomeOfferActive() && SaleStateService.GetSale(WelcomeOfferSaleId).IsActiveAndPassedReminder(Scheduler.UtcNow))
            {
                Log.Info("welcome offer reminder on {0}", origin);
                InjectionFactory.Create<OpenWelcomeOfferCommand>(false).Execute();
            }
        }
    }
}
