/*
 * Removes the investigate glow that PrepareSceneUnlockPopupCommand turns on, then closes the scene
 * unlock popup.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
	public class HideUnlockedScenePopupCommand : ICommand
	{
		public HideUnlockedScenePopupCommand()
		{
		}

		[Inject]
		public SceneUnlockPopupController SceneUnlockPopupController { private get; set; }

		public void Execute()
		{
			SceneUnlockPopupController.HideInvestigateGlow();
			SceneUnlockPopupController.Close();
		}
	}
}
