/*
 * Unloads the funnel island UI scene first, then displays the regular island UI that
 * HideIslandUICommand hid.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class RestoreIslandUIButtonsCommand : ICommand
	{
		public RestoreIslandUIButtonsCommand()
		{
		}

		[Inject]
		public IslandUIController IslandUIController { private get; set; }

		[Inject]
		public SceneLoader SceneLoader { private get; set; }

		public void Execute()
		{
			SceneLoader.Unload(typeof(FunnelIslandUIRoot));
			IslandUIController.Display();
		}
	}
}
