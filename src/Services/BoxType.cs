namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The two star boxes: the star box from playing scenes, the mastery box from mastered ones.
    /// </summary>
    public enum BoxType
    {
        StarBox = 0,
        MasteryBox = 1
    }
}
