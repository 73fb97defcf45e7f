/*
 * Hides the quit button of the hidden object pause screen by forwarding to its pause controller,
 * with no other effect.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;


namespace Alsanor.Adv5.Tutorial
{
	public class HideQuitButtonCommand : ICommand
	{
		public HideQuitButtonCommand()
		{
		}


		[Inject]
		public HiddenObjectPauseController HiddenObjectPauseController { private get; set; }


		public void Execute()
		{
			HiddenObjectPauseController.HideQuitButton();
		}
	}
}
