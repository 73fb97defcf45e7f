/*
 * Keeps the inventory's item states in a GameStateList and answers lookups over it, including
 * splits by the active season's item list. Init must run before any other member, and it gives
 * each loaded item its configs through IsoItemStateService.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	public class InventoryStateService
	{
		[Inject]
		public IsoItemStateService IsoItemStateService { private get; set; }

		[Inject]
		public SeasonalStateService SeasonalStateService { private get; set; }
		
		[Inject]
		public SaleConfigService SaleConfigService { private get; set; }


		private GameStateList<IsoItemState> items;

		public IEnumerable<IsoItemState> Items
		{
			get { return items; }
		}

		public void Init(List<IsoItemState> items)
		{
			this.items = new GameStateList<IsoItemState>(items);
			foreach (IsoItemState item in items)
			{
				IsoItemStateService.AssignConfigs(item);
			}
		}

		public virtual void AddItem(IsoItemState item)
		{
			items.Add(item);
		}

		public void Remove(IsoItemState item)
		{
			items.Remove(item);
		}

		public virtual bool ContainsIsoItemId(string isoItemId)
		{
			// Linear scan by Id; GetItemState below returns null when no item matches.
			return Items.Any(item => item.Id == isoItemId);
		}

		public bool Contains(IsoItemState item)
		{
			// IsoItemState shows no Equals override, so this matches the same instance, not
			// another item with an equal Id.
			return Items.Contains(item);
		}

		public IsoItemState GetItemState(string isoItemId)
		{
			return Items.FirstOrDefault(item => item.Id == isoItemId);
		}

		public IEnumerable<IsoItemState> ItemsExcludingActiveSeasonItems()
		{
			if (SeasonalStateService.IsSeasonalActive)
			{
				// Where is deferred: the season flag is checked now, but the season config is read
				// each time the result is enumerated.
				return Items.Where(item =>
					!SeasonalStateService.SeasonalState.Config.ContainsItem(item.Id));
			}

			return Items;
		}

		public IEnumerable<IsoItemState> ItemsForActiveSeason()
		{
			return SeasonalStateService.IsSeasonalActive
				? Items.Where(item =>
					SeasonalStateService.SeasonalState.Config.ContainsItem(item.Id))
				: Enumerable.Empty<IsoItemState>();
		}
	}
}
