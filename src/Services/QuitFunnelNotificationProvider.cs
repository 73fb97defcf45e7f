using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Reminds a player who left during the tutorial to come back and finish it, a day later.
    /// </summary>
    public class QuitFunnelNotificationProvider : ILocalNotificationProvider
    {
        private static readonly TimeSpan Delay = TimeSpan.FromDays(1);

        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IEnumerable<LocalNotification> GetNotifications(DateTime now)
        {
            if (TutorialStateService.IsInTutorial())
            {
                yield return new LocalNotification(
                    LocalisationService.GetText("notification.quit_funnel.title"),
                    LocalisationService.GetText("notification.quit_funnel.body"),
                    now + Delay);
            }
        }
    }
}
