/*
 * Accepts the upgrade of the iso item added last by passing its state to an
 * AcceptUpgradeIsoItemCommand built by the injection factory.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class AcceptGardenChairsUpgradeCommand : ICommand
	{
		public AcceptGardenChairsUpgradeCommand()
		{
		}

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public IsoItemStateService IsoItemStateService { private get; set; }

		public void Execute()
		{
			// Takes whichever item was added last; no check is made that it is the chairs.
			var state = IsoItemStateService.LastAddedIsoItem();
			InjectionFactory.Create<AcceptUpgradeIsoItemCommand>(state).Execute();
		}
	}
}
