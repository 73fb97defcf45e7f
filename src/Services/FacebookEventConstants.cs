namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Names of the Facebook app events the game logs.
    /// </summary>
    public static class FacebookEventConstants
    {
        public static readonly string FunnelCompleted = "fb_mobile_tutorial_completion";
    }
}
