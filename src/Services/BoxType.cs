namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The two star boxes: the star box (Regular) from playing scenes, the mastery box (Advanced)
    /// from mastered ones.
    /// </summary>
    public enum BoxType
    {
        StarBox = 0,
        MasteryBox = 1,
        Regular = StarBox,
        Advanced = MasteryBox
    }
}
