/*
 * Waits until the island scene controller exists and then highlights the energy HUD, but only when
 * the popup loader has no entries.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
	public class HighlightEnergyHUDWhenIslandLoadedCommand : ICommand
	{
		public HighlightEnergyHUDWhenIslandLoadedCommand()
		{
		}

		[Inject] public InjectionFactory InjectionFactory { private get; set; }
		[Inject] public PopupLoader PopupLoader { private get; set; }
		[Inject] public HudViewControllerService HudViewControllerService { private get; set; }

		public void Execute()
		{
			// The wait runs as a coroutine started by StartAndCatch, so Execute returns at once
			// and the highlight happens later.
			Coroutines.Coroutines.ContinueWith(
					InjectionFactory.Create<WaitForSceneControllerCommand>(typeof(Island.IslandController)).Execute(),
					() => HighlightHUD())
				.StartAndCatch();
		}

		private void HighlightHUD()
		{
			// While any popup entry is present the highlight is skipped and not retried.
			if (!PopupLoader.HasEntries())
			{
				EnergyHudViewController energyHudViewController =
					(EnergyHudViewController) HudViewControllerService.GetController(ResourceType.Energy);
				energyHudViewController.Highlight();
			}
		}
	}
}
