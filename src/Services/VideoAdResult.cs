namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// How a video ad request or show ended. MobileVideoAdsService reads a watched video's reward
    /// as 1 (Success) and an unrewarded one as 0 (Cancelled).
    /// </summary>
    public enum VideoAdResult
    {
        Cancelled,
        Success,
        Failure,
        NoAdAvailable,
        AdblockerEnabled
    }
}
