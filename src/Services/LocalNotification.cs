using System;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A notification the device shows at FireTime (UTC) while the game is not in front.
    /// </summary>
    public class LocalNotification
    {
        public LocalNotification(string title, string body, DateTime fireTime)
        {
            Title = title;
            Body = body;
            FireTime = fireTime;
        }

        public string Title { get; private set; }

        public string Body { get; private set; }

        public DateTime FireTime { get; private set; }
    }
}
