/*
 * Reports whether the game is fullscreen, and enters or leaves fullscreen.
 */
namespace Alsanor.Adv5.Services
{
	public interface IFullscreenService
	{
		bool IsFullscreen();

		void EnterFullscreen();

		void ExitFullscreen();
	}
}
