namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The event tokens of the Adjust dashboard.
    /// </summary>
    public static class AdjustEventConstants
    {
        public static readonly string FunnelCompleted = "fnl_completed";
    }
}
