/*
 * Adds energy equal to the state's maximum energy through the injected energy service when
 * executed.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ClaimPhotobookPuzzleRewardCommand : ICommand
	{
		[Inject] public EnergyStateService EnergyStateService { private get; set; }

		public void Execute()
		{
			EnergyStateService.AddEnergy(EnergyStateService.EnergyState.MaxEnergy);
		}
	}
}
