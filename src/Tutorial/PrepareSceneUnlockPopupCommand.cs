/*
 * Turns on the investigate glow of the scene unlock popup; HideUnlockedScenePopupCommand removes
 * it again before closing the popup.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class PrepareSceneUnlockPopupCommand : ICommand
	{
		public PrepareSceneUnlockPopupCommand()
		{
		}

		[Inject]
		public SceneUnlockPopupController SceneUnlockPopupController { private get; set; }

		public void Execute()
		{
			SceneUnlockPopupController.ShowInvestigateGlow();
		}
	}
}
