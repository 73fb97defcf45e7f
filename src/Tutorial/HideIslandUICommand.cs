/*
 * Hides the regular island UI; RestoreIslandUIButtonsCommand calls the matching Display to show it
 * again.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;


namespace Alsanor.Adv5.Tutorial
{
	public class HideIslandUICommand : ICommand
	{
		public HideIslandUICommand()
		{
		}

		[Inject]
		public IslandUIController IslandUIController { private get; set; }

		public void Execute()
		{
			IslandUIController.Hide();
		}
	}
}
