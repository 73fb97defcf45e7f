/*
 * Puts the garden chairs config into placement mode at the fixed funnel position, hides the
 * selection grid and arrows, and closes the shop popup.
 */
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
	public class BuyGardenChairsCommand : ICommand
	{
		[Inject]
		public ShopPopupController ShopPopupController { get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public IsoItemConfigService IsoItemConfigService { private get; set; }

		[Inject]
		public SelectionViewController SelectionViewController { private get; set; }

		public BuyGardenChairsCommand()
		{
		}

		public void Execute()
		{
			var configResult = IsoItemConfigService.GetConfig(FunnelConstants.GardenChairsId);
			// The config is taken from the lookup result by id before placement starts.
			var config = configResult.Value;
			var position = FunnelConstants.GardenChairsPosition;
			InjectionFactory.Create<EnterPlacementIsoItemCommand>(config, position).Execute();
			// Grid and arrows stay hidden until RevertTutorialCustomisationCommand turns them back
			// on.
			SelectionViewController.SetGridAndArrowsVisible(false);
			ShopPopupController.Close();
		}
	}
}
