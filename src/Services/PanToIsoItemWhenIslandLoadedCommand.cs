/*
 * Waits until the island scene controller exists and then focuses the camera on the given iso
 * item, but only when the popup loader has no entries.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
	public class PanToIsoItemWhenIslandLoadedCommand : ICommand
	{
		public IsoItemState isoItemState;

		public PanToIsoItemWhenIslandLoadedCommand(IsoItemState isoItemState)
		{
			this.isoItemState = isoItemState;
		}

		[Inject] public InjectionFactory InjectionFactory { private get; set; }
		[Inject] public PopupLoader PopupLoader { private get; set; }

		public void Execute()
		{
			// Execute returns at once; the wait and the focus run later in the coroutine started
			// by StartAndCatch.
			Coroutines.Coroutines.ContinueWith(
					InjectionFactory.Create<WaitForSceneControllerCommand>(typeof(Island.IslandController)).Execute(),
					() => TryPanToIsoItem())
				.StartAndCatch();
		}

		private void TryPanToIsoItem()
		{
			// If any popup entry is present, the pan is skipped and not retried.
			if (!PopupLoader.HasEntries())
			{
				InjectionFactory.Create<FocusIsoItemCommand>(isoItemState).Execute();
			}
		}
	}
}
