namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Where a character or clue stands on the dialogue screen, from left to right.
    /// </summary>
    public enum DialoguePosition
    {
        Left,
        LeftCenter,
        Clue,
        RightCenter,
        Right
    }
}
