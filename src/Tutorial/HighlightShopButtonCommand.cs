/*
 * Highlights the funnel island UI's shop button by forwarding to FunnelIslandUIController, with
 * nothing else done.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
	public class HighlightShopButtonCommand : ICommand
	{
		[Inject]
		public FunnelIslandUIController FunnelIslandUIController { private get; set; }

		public HighlightShopButtonCommand()
		{
		}

		public void Execute()
		{
			FunnelIslandUIController.HighlightShopButton();
		}
	}
}
