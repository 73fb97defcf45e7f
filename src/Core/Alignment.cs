namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Where on an item's footprint a world position is taken.
    /// </summary>
    public enum Alignment
    {
        Center,
        BottomCenter,
        Top
    }
}
