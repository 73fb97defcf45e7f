namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Whether the landmark's video ad was watched during its cool-down.
    /// </summary>
    public enum LandmarkVideoAdState
    {
        None,
        Watched
    }
}
