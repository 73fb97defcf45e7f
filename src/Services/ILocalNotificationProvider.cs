using System;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Tells which notifications to schedule when the game goes to the background.
    /// </summary>
    public interface ILocalNotificationProvider
    {
        IEnumerable<LocalNotification> GetNotifications(DateTime now);
    }
}
