/*
 * Owns the list of placed item states and the rules that depend on the clock and on constants:
 * config assignment, coin collection times, sell prices and the diamond cost of finishing an
 * upgrade early. Init wraps the loaded list, assigns each item's configs and gives never-collected
 * buildings a start time; items created later get configs through CreateIsoItemFromConfig.
 * Serialize writes the whole list with Json.NET, so the IsoItemState callbacks turn each origin
 * into x and y.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Assertions;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
	public class IsoItemStateService
	{
		[Inject]
		public IScheduler Scheduler { get; set; }

		[Inject] public ConstantsService ConstantsService { get; set; }

		[Inject] public IsoItemConfigService IsoItemConfigService { get; set; }

		[Inject] public IGameStateService GameStateService { get; set; }

		private GameStateList<IsoItemState> isoItems;

		public IEnumerable<IsoItemState> IsoItems
		{
			get { return isoItems; }
		}

		public void Init(List<IsoItemState> isoItems)
		{
			this.isoItems = new GameStateList<IsoItemState>(isoItems);
			foreach (IsoItemState isoItem in isoItems)
			{
				AssignConfigs(isoItem);
				// Configs must be assigned first, because the coin step reads Config.Category.
				PreInitializeCoinCollection(isoItem);
			}
		}

		public int GetCurrentFlowers()
		{
			int totalFlowers = 0;

			foreach (IsoItemState isoItem in isoItems)
			{
				// Sums GetFlowers for each item, base flowers included.
				totalFlowers += isoItem.GetFlowers();
			}

			return totalFlowers;
		}

		public string Serialize()
		{
			return JsonConvert.SerializeObject(isoItems, Formatting.Indented);
		}

		public IEnumerable<IsoItemState> FindWithCategory(IsoItemCategory category)
		{
			return isoItems.FindAll(o => o.Config.Category == category);
		}

		public IEnumerable<IsoItemState> FindWithCategories(params IsoItemCategory[] categories)
		{
			return isoItems.FindAll(o => categories.Contains(o.Config.Category));
		}

		public IEnumerable<IsoItemState> FindWithShopCategory(ShopCategory category)
		{
			return isoItems.FindAll(o => o.Config.ShopCategory == category);
		}

		public IEnumerable<IsoItemState> FindWithConfigId(string configId)
		{
			return isoItems.FindAll(o => o.Config.Id == configId);
		}

		public IsoItemState FirstOrDefaultWithConfigId(string configId)
		{
			return isoItems.FirstOrDefault(o => o.Config.Id == configId);
		}

		public void CollectCoins(IsoItemState isoItem)
		{
			isoItem.LastCoinsCollect = Scheduler.UtcNow;
		}

		public virtual IsoItemState CreateIsoItemFromConfig(IsoItemConfig config, IntVector position)
		{
			IsoItemState isoItem = new IsoItemState();
			isoItem.Id = config.Id;
			// New items start at level 0, which NeedsInitialConstruction treats as unbuilt for
			// buildings.
			isoItem.Level = 0;
			isoItem.Origin = position;
			isoItem.TempPosition = position;
			AssignConfigs(isoItem);
			return isoItem;
		}

		public void AssignConfigs(IsoItemState isoItem)
		{
			IsoItemConfig config = IsoItemConfigService.GetConfig(isoItem.Id).Value;
			isoItem.Config = config;
			// A missing ground tile config falls back to a minimal Ground config instead of
			// failing.
			isoItem.GroundTileConfig = GetGroundTileConfig(config.GroundTileId);
		}

		public void Add(IsoItemState isoItem)
		{
			isoItems.Add(isoItem);
		}

		public void Remove(IsoItemState isoItem)
		{
			isoItems.Remove(isoItem);
		}

		public bool Contains(IsoItemState isoItem)
		{
			return isoItems.Contains(isoItem);
		}

		public CostConfig GetInstantUpgradeCost(IsoItemState isoItem)
		{
			// MinValue means no upgrade timer, costed as zero seconds left; otherwise the
			// remaining seconds, converted with Convert.ToInt32 and floored at 0, feed the
			// formula.
			if (isoItem.LastUpgradeFinished <= DateTime.MinValue)
			{
				return GetInstantUpgradeCost(isoItem, 0);
			}

			int secondsUntilComplete = Math.Max(0, Convert.ToInt32((isoItem.LastUpgradeFinished - Scheduler.UtcNow).TotalSeconds));
			return GetInstantUpgradeCost(isoItem, secondsUntilComplete);
		}

		public CostConfig GetTotalInstantUpgradeCost(IsoItemState isoItem)
		{
			// Prices the full duration of the current level, as if the upgrade had not started.
			int totalDuration = isoItem.CurrentLevelConfig().Upgrade.Duration;
			return GetInstantUpgradeCost(isoItem, totalDuration);
		}
		
		public CostConfig GetSellPrice(IsoItemState isoItem)
		{
			int coins = 0;

			switch (isoItem.Config.Cost.CurrencyType)
			{
				case CurrencyType.Diamonds:
					// Diamond-priced items sell for the diamond amount times DiamondsToCoins,
					// floored; coin-priced items sell for half the price in integer division with
					// a minimum of 1, so 5 gives 2 and 1 gives 1. Any other currency sells for 0.
					coins = (int)Mathf.Floor(isoItem.Config.Cost.Amount * ConstantsService.CurrencyContantsConfig.DiamondsToCoins);
					break;

				case CurrencyType.Coins:
					coins = Mathf.Max(1, isoItem.Config.Cost.Amount / 2);
					break;
			}

			return new CostConfig{ CurrencyType = CurrencyType.Coins, Amount = coins };
		}

		public IsoItemState LastAddedIsoItem()
		{
			return isoItems.Last();
		}

		public int ItemsCount()
		{
			return isoItems.Count;
		}

		private IsoItemConfig GetGroundTileConfig(string isoItemId)
		{
			var result = IsoItemConfigService.GetConfig(isoItemId);
			if (result.HasValue)
			{
				return result.Value;
			}
			return new IsoItemConfig {
				Id = "fallback_ground_tile",
				Category = IsoItemCategory.Ground
			};
		}

		private void PreInitializeCoinCollection(IsoItemState isoItem)
		{
			if (isoItem.Config.Category == IsoItemCategory.Building && isoItem.LastCoinsCollect == DateTime.MinValue)
			{
				// Runs the write of the missing timestamp through GameStateService.Save.
				GameStateService.Save(() => isoItem.LastCoinsCollect = Scheduler.UtcNow);
			}
		}

		private CostConfig GetInstantUpgradeCost(IsoItemState isoItem, int secondsUntilComplete)
		{
			var speedupCoefficients = ConstantsService.GetSpeedupCostFormulaConstant(isoItem.Config.SpeedupCostFormula);
			var diamonds = 0;
			switch (isoItem.Config.SpeedupCostFormula)
			{
				case IsoItemConfig.SpeedupCostFormulaType.Cheap:
					// Both formulas compute ceil(A × seconds^B) with coefficients looked up for
					// the item's formula type; any other type costs 0 diamonds. With A 2, B 0.5
					// and 100 s left, 2 × 10 gives 20 diamonds.
					diamonds = Mathf.CeilToInt(speedupCoefficients.A * Mathf.Pow(secondsUntilComplete, speedupCoefficients.B));
					break;

				case IsoItemConfig.SpeedupCostFormulaType.Building:
					diamonds = Mathf.CeilToInt(speedupCoefficients.A * Mathf.Pow(secondsUntilComplete, speedupCoefficients.B));
					break;
			}

			return new CostConfig { Amount = diamonds, CurrencyType = CurrencyType.Diamonds };
		}
	}
}
