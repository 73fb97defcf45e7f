namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// How a video ad request or show ended.
    /// </summary>
    public enum VideoAdResult
    {
        Success,
        Cancelled,
        Failure,
        NoAdAvailable,
        AdblockerEnabled
    }
}
