/*
 * Confirms placement of the currently selected iso item by passing it, with null as the second
 * argument, to ConfirmPlacementIsoItemCommand.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class PlaceGardenChairsCommand : ICommand
	{
		public PlaceGardenChairsCommand()
		{
		}


		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }


		public void Execute()
		{
			InjectionFactory
				.Create<ConfirmPlacementIsoItemCommand>(SelectedIsoItemProvider.SelectedIsoItem, null)
				.Execute();
		}
	}
}
