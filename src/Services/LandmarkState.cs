namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// What a landmark offers now: renovation, a video ad for an extra shift, the extra shift
    /// itself, or nothing while it cools down.
    /// </summary>
    public enum LandmarkState
    {
        None,
        RenovationAvailable,
        VideoAdsAvailable,
        ExtraShift,
        CoolingDown
    }
}
