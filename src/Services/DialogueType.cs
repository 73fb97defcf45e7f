namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// When a dialogue line is shown relative to its scene; parsed from the line's "type" string.
    /// </summary>
    public enum DialogueType
    {
        Before,
        During,
        After
    }
}
