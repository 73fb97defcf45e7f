/*
 * Forwards the given iso item to the tooltips controller so that its tooltip action runs.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ExecuteTooltipActionCommand : ICommand
	{
		private readonly IsoItemState isoItem;

		public ExecuteTooltipActionCommand(IsoItemState isoItem)
		{
			this.isoItem = isoItem;
		}

		[Inject] public IslandTooltipsController IslandTooltipsController { get; set; }

		public void Execute()
		{
			IslandTooltipsController.ExecuteTooltipAction(isoItem);
		}
	}
}
