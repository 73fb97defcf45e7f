// The device's notification scheduler is not part of the first commit: scheduling and cancelling are written to the log.
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Schedules the providers' notifications when the game goes to the background and cancels
    /// them when it returns, so they only show while the player is away.
    /// </summary>
    public class LocalNotificationService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<LocalNotificationService>();

        [Inject]
        public LifeCycleService LifeCycleService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public SettingsStateService SettingsStateService { private get; set; }

        private readonly List<ILocalNotificationProvider> providers = new List<ILocalNotificationProvider>();
        private readonly List<LocalNotification> scheduled = new List<LocalNotification>();

        public void Init()
        {
            LifeCycleService.OnEnterBackground += ScheduleNotifications;
            LifeCycleService.OnReturnFromBackground += CancelNotifications;
            InitProviders();
        }

        public void AddProvider(ILocalNotificationProvider provider)
        {
            providers.Add(provider);
        }

        public void ClearProviders()
        {
            providers.Clear();
        }

        /// <summary>
        /// Adds the providers of the notifications the player has switched on in the settings.
        /// </summary>
        public void InitProviders()
        {
            if (SettingsStateService.GetEnergyRefillNotificationEnabled())
            {
                AddProvider(InjectionFactory.Create<EnergyRefillNotificationProvider>());
            }
            if (SettingsStateService.GetUpgradeFinishedNotificationEnabled())
            {
                AddProvider(InjectionFactory.Create<UpgradeFinishedNotificationProvider>());
            }
            if (SettingsStateService.GetCoinsReadyNotificationEnabled())
            {
                AddProvider(InjectionFactory.Create<CoinsReadyNotificationProvider>());
            }
            if (SettingsStateService.GetRetentionNotificationEnabled())
            {
                AddProvider(InjectionFactory.Create<RetentionNotificationProvider>());
            }
        }

        /// <summary>
        /// Notifications due already are left out.
        /// </summary>
        private void ScheduleNotifications()
        {
            CancelNotifications();
            var now = Scheduler.UtcNow;
            scheduled.AddRange(providers
                .SelectMany(provider => provider.GetNotifications(now))
                .Where(notification => notification.FireTime > now));
            foreach (var notification in scheduled)
            {
                Log.Info("schedule notification at {0:u}: {1} - {2}", notification.FireTime, notification.Title, notification.Body);
            }
        }

        private void CancelNotifications()
        {
            if (scheduled.Count > 0)
            {
                Log.Info("cancel {0} scheduled notifications", scheduled.Count);
                scheduled.Clear();
            }
        }
    }
}
