/*
 * Hides the funnel speech bubble at the position fixed when the command is constructed, by
 * forwarding that position to the speech bubble controller.
 */
using Alsanor.Adv5.Core;
using static Alsanor.Adv5.Tutorial.FunnelSpeechBubbleController;

namespace Alsanor.Adv5.Tutorial
{
	public class HideFunnelSpeechBubbleCommand : ICommand
	{
		private readonly Position position;

		[Inject]
		public FunnelSpeechBubbleController FunnelSpeechBubbleController { private get; set; }

		public HideFunnelSpeechBubbleCommand(Position position)
		{
			this.position = position;
		}

		public void Execute()
		{
			FunnelSpeechBubbleController.HideSpeechBubble(position);
		}
	}
}
