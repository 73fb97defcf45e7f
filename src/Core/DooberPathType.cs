namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The path a doober takes to its target; any other value flies straight.
    /// </summary>
    public enum DooberPathType
    {
        Straight,
        Bezier,
        ReverseBezier
    }
}
