/*
 * Undoes the funnel changes: it reverts the context menu customisation and shows the selection
 * grid and arrows that BuyGardenChairsCommand hid.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;


namespace Alsanor.Adv5.Tutorial
{
	public class RevertTutorialCustomisationCommand : ICommand
	{
		public RevertTutorialCustomisationCommand()
		{
		}


		[Inject]
		public IslandContextMenuController IslandContextMenuController { private get; set; }

		[Inject]
		public SelectionViewController SelectionViewController { private get; set; }

		public void Execute()
		{
			IslandContextMenuController.RevertFunnelCustomisation();
			SelectionViewController.SetGridAndArrowsVisible(true);
		}
	}
}
