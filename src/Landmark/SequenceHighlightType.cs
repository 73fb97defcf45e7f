namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// How a step of the landmark progress is marked: not at all, as the step being worked on, or
    /// as the step the next renovation finishes.
    /// </summary>
    public enum SequenceHighlightType
    {
        None,
        Current,
        Completing
    }
}
