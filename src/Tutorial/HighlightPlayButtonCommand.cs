/*
 * Highlights the funnel island UI's play button by forwarding to FunnelIslandUIController, with
 * nothing else done.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
	public class HighlightPlayButtonCommand : ICommand
	{
		[Inject]
		public FunnelIslandUIController FunnelIslandUIController { private get; set; }

		public HighlightPlayButtonCommand()
		{
		}

		public void Execute()
		{
			FunnelIslandUIController.HighlightPlayButton();
		}
	}
}
