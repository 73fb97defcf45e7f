namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// For platforms where the game always fills the screen: it is never in a fullscreen mode to
    /// enter or leave.
    /// </summary>
    public class NullFullscreenService : IFullscreenService
    {
        public bool IsFullscreen()
        {
            return false;
        }

        public void EnterFullscreen()
        {
        }

        public void ExitFullscreen()
        {
        }
    }
}
