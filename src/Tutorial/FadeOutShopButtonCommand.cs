/*
 * Fades out the funnel island UI's shop button by forwarding to FunnelIslandUIController, with
 * nothing else done.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
	public class FadeOutShopButtonCommand : ICommand
	{
		[Inject]
		public FunnelIslandUIController FunnelIslandUIController { private get; set; }

		public FadeOutShopButtonCommand()
		{
		}

		public void Execute()
		{
			FunnelIslandUIController.FadeOutShopButton();
		}
	}
}
