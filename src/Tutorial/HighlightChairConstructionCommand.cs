/*
 * Adds or removes the bow highlight on the construction view of the most recently added iso item,
 * depending on the flag given to the constructor.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class HighlightChairConstructionCommand : ICommand
	{
		private readonly bool highlight;

		[Inject]
		public IsoItemStateService IsoIteStateService { private get; set; }

		[Inject]
		public IslandConstructionController IslandConstructionController { private get; set; }

		public HighlightChairConstructionCommand(bool highlight)
		{
			this.highlight = highlight;
		}

		public void Execute()
		{
			var state = IsoIteStateService.LastAddedIsoItem();
			var controller = IslandConstructionController.GetContructionController(state);
			// When that item has no construction controller, the assertion fails with the item id
			// before either highlight call is reached.
			Assert.That(controller != null, "Could not find IsoItemConstructionViewController for item: " + state.Id);
			if (highlight)
			{
				controller.SetBowHighlight();
			}
			else
			{
				controller.RemoveBowHighlight();
			}
		}
	}
}
