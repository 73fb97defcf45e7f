/*
 * Applies the funnel customisation of the island context menu; RevertTutorialCustomisationCommand
 * calls the matching RevertFunnelCustomisation.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class CustomiseTutorialContextMenuCommand : ICommand
	{
		[Inject]
		public IslandContextMenuController IslandContextMenuController { private get; set; }

		public CustomiseTutorialContextMenuCommand()
		{
		}

		public void Execute()
		{
			IslandContextMenuController.CustomiseForFunnel();
		}
	}
}
