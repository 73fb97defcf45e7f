namespace Alsanor.Adv5.Core
{
    public static class NotificationConstants
    {
        /// <summary>
        /// Android 6.0 (API 23) is the first to draw emojis in notifications.
        /// </summary>
        public const int AndroidApiLevelSupportingEmoji = 23;

        /// <summary>
        /// PlayerPrefs key the debug menu sets to send test notifications.
        /// </summary>
        public const string NotificationsTestEnabledKey = "notifications_test_enabled";
    }
}
