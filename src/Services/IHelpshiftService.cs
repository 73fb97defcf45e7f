using System;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The in-game help desk: its FAQ pages and the count of unread answers.
    /// </summary>
    public interface IHelpshiftService : IDisposable
    {
        event Action<int> OnDidReceiveNewNotification;

        void Init();

        void DisplayFAQ();

        void RequestNotificationCountUpdate();
    }
}
