/*
 * Keeps a notification button's badge in step with the help desk's unread answers. Init subscribes
 * to the service's new-notification event and asks for a fresh count, and Dispose unsubscribes
 * before the base cleanup runs.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// A notification button whose badge counts the unread help desk answers.
    /// </summary>
    public abstract class HSNotificationButtonViewController : NotificationButtonViewController
    {
        [Inject]
        public IHelpshiftService HelpshiftService { protected get; set; }

        public override void Init(NotificationButtonView view)
        {
            base.Init(view);
            HelpshiftService.OnDidReceiveNewNotification += OnNotificationCountChanged;
            HelpshiftService.RequestNotificationCountUpdate();
        }

        public override void Dispose()
        {
            // Unsubscribing stops the service from reaching this controller once it is disposed.
            HelpshiftService.OnDidReceiveNewNotification -= OnNotificationCountChanged;
            base.Dispose();
        }

        private void OnNotificationCountChanged(int count)
        {
            notificationBadgeController.Display(count, true);
        }
    }
}
