/*
 * Sets up the island scene in a fixed order. It first removes subregions that are no longer
 * enclosed, then starts touch handling, the welcome offer and floating text on the iso camera, and
 * finally initializes construction.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class PrepareIslandCommand : ICommand
	{
		public PrepareIslandCommand()
		{
		}

		[Inject] public IslandUIController IslandUIController { private get; set; }
		[Inject] public IslandIsometryController IslandIsometryController { private get; set; }
		[Inject] public IslandConstructionController IslandConstructionController { private get; set; }
		[Inject] public InjectionFactory InjectionFactory { private get; set; }

		public void Execute()
		{
			// Subregion cleanup runs before construction is initialized, so construction starts
			// from the cleaned-up set of regions.
			InjectionFactory.Create<RemoveUnlockedSubregionsCommand>().Execute();

			IslandIsometryController.InitTouchInteraction();
			IslandUIController.ActivateWelcomeOffer();
			IslandUIController.SetupFloatingText(IslandIsometryController.SceneRoot.IsoCamera);
			IslandConstructionController.InitConstruction();
		}
	}
}
