namespace Alsanor.Adv5.Core
{
    public static class SocialConstants
    {
        /// <summary>
        /// How often the player is reminded to connect to Facebook.
        /// </summary>
        public const int FacebookLoginRemindersMax = 5;
    }
}
