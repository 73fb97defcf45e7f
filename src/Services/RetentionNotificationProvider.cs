using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Invites a player who has been away for three days back to the game.
    /// </summary>
    public class RetentionNotificationProvider : ILocalNotificationProvider
    {
        private static readonly TimeSpan Delay = TimeSpan.FromDays(3);

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IEnumerable<LocalNotification> GetNotifications(DateTime now)
        {
            yield return new LocalNotification(
                LocalisationService.GetText("notification.retention.title"),
                LocalisationService.GetText("notification.retention.body"),
                now + Delay);
        }
    }
}
