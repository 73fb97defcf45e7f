namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Plays the game's videos, such as the cliffhangers.
    /// </summary>
    public interface IVideoPlayer
    {
    }
}
