namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The camera whose picture the blur shows behind a popup.
    /// </summary>
    public enum BlurCamera
    {
        Isometry
    }
}
