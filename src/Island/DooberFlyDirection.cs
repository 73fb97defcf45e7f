namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Whether the doobers fly from a point on screen to their HUD counter or from the counter to
    /// the point.
    /// </summary>
    public enum DooberFlyDirection
    {
        ToResource,
        FromResource
    }
}
