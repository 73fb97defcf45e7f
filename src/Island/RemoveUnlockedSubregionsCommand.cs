/*
 * Finds every region item that is a subregion and is no longer surrounded on the grid, then
 * removes each one through RemoveRegionCommand within one game-state save.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class RemoveUnlockedSubregionsCommand : ICommand
	{
		public RemoveUnlockedSubregionsCommand()
		{
		}

		[Inject] public RegionConfigService RegionConfigService { private get; set; }
		[Inject] public IsoItemStateService IsoItemStateService { private get; set; }
		[Inject] public GridMap GridMap { private get; set; }
		[Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
		[Inject] public IGameStateService GameStateService { get; set; }
		[Inject] public IsoItemViewControllerService IsoItemViewControllerService { get; set; }
		[Inject] public InjectionFactory InjectionFactory { get; set; }

		public void Execute()
		{
			IEnumerable<IsoItemState> regionIsoItems = IsoItemStateService.FindWithCategory(IsoItemCategory.Region);
			// Candidates are collected before anything is removed. Every surround check therefore
			// sees the grid as it was, and the enumerated region sequence is not changed while it
			// is being read.
			List<IsoItemState> subregionsToRemove = new List<IsoItemState>();
			foreach (IsoItemState subregionState in regionIsoItems)
			{
				RegionConfig subregionConfig = RegionConfigService.ConfigAt(subregionState.Origin);
				if (subregionConfig.IsSubregion() && !GridMap.IsRegionSurrounded(subregionState))
				{
					subregionsToRemove.Add(subregionState);
				}
			}

			// The outer save wraps every removal; each RemoveRegionCommand also runs its own save
			// inside this one.
			GameStateService.Save(() =>
			{
				foreach (IsoItemState subregionToRemove in subregionsToRemove)
				{
					InjectionFactory.Create<RemoveRegionCommand>(subregionToRemove).Execute();
				}
			});
		}
	}
}
