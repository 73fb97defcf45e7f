/*
 * Extension methods derive game values from an IsoItemState and its Config: coin accrual, flower
 * totals, level clamps, landmark status and upgrade timing. Most of them index Config.LevelConfigs
 * by the item's Level, so Config must be assigned and the level within range. Upgrades run through
 * StartUpgradeTimer, then GetCurrentUpgradeProgress or IsUpgradeReadyToBeFinished, then
 * FinishUpgrade.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public static class IsoItemStateExtensions
	{
		public static CostConfig GetCurrentGeneratedCoins(this IsoItemState isoItem, DateTime from)
		{
			if (isoItem.Level == 0)
			{
				return new CostConfig {
					CurrencyType = CurrencyType.Coins,
					Amount = 0
				};
			}
			// Coins accrue linearly since the last collection and are capped at Config.Coins.Max:
			// with FillRate 0.5 and 125 s, floor(62.5) is 62, and a Max of 50 gives 50. A
			// LastCoinsCollect of MinValue yields a huge span, so a positive fill rate reaches
			// Max.
			float timespanInSeconds = (float)(from - isoItem.LastCoinsCollect).TotalSeconds;
			float rawGeneratedCoins = Mathf.Floor(isoItem.Config.Coins.FillRate * timespanInSeconds);
			int generatedCoins = (int)Mathf.Min(rawGeneratedCoins, isoItem.Config.Coins.Max);
			return new CostConfig {
				CurrencyType = CurrencyType.Coins,
				Amount = generatedCoins
			};
		}

		public static bool HasGeneratedEnoughCoins(this IsoItemState isoItem, DateTime from)
		{
			// True once at least 30% of the cap has accrued, e.g. 15 coins when Max is 50.
			return isoItem.Level > 0 && isoItem.GetCurrentGeneratedCoins(from).Amount >= isoItem.Config.Coins.Max * 0.3f;
		}

		public static bool CanBeGoldified(this IsoItemState isoItem)
		{
			return (isoItem.Level == isoItem.Config.MaxDisplayedLevel());
		}

		public static bool HasReachedMaxLevel(this IsoItemState isoItem, int levelOffset = 0)
		{
			// levelOffset asks about a future level, e.g. an offset of 1 checks whether the next
			// upgrade reaches the maximum.
			return isoItem.Level + levelOffset >= isoItem.Config.MaxLevel();
		}

		public static int GetFlowers(this IsoItemState isoItem, bool includeBaseFlowers = true)
		{
			int totalAmountFlowers = 0;

			if (isoItem.Config.LevelConfigs.Count > isoItem.Level)
			{
				totalAmountFlowers += isoItem.Config.LevelConfigs[isoItem.Level].Flowers;
			}

			if (isoItem.Config.Landmark != null)
			{
				totalAmountFlowers += isoItem.LevelDotProgress * isoItem.Config.Landmark.Dots.FlowersPerDot;
			}

			if (includeBaseFlowers)
			{
				totalAmountFlowers += isoItem.BaseFlowers;
			}


			return totalAmountFlowers;
		}

		public static int AssetBundleLevel(this IsoItemState isoItem)
		{
			// Level 0 maps to the level-1 bundle, and levels above MaxLevel map to MaxLevel.
			return Mathf.Clamp(isoItem.Level, 1, isoItem.Config.MaxLevel());
		}

		public static int NextAssetBundleLevel(this IsoItemState isoItem)
		{
			return Mathf.Clamp(isoItem.Level + 1, 1, isoItem.Config.MaxLevel());
		}

		public static IsoItemConfig.LevelConfig CurrentLevelConfig(this IsoItemState isoItem)
		{
			// None of these three checks bounds: LevelConfigs[0] belongs to level 0, so
			// LastLevelConfig needs Level of at least 1 and NextLevelConfig needs a config at
			// Level + 1.
			return isoItem.Config.LevelConfigs[isoItem.Level];
		}

		public static IsoItemConfig.LevelConfig LastLevelConfig(this IsoItemState isoItem)
		{
			return isoItem.Config.LevelConfigs[isoItem.Level - 1];
		}

		public static IsoItemConfig.LevelConfig NextLevelConfig(this IsoItemState isoItem)
		{
			return isoItem.Config.LevelConfigs[isoItem.Level + 1];
		}

		public static bool NeedsInitialConstruction(this IsoItemState isoItem)
		{
			return
				isoItem.Config.Category == IsoItemCategory.Building &&
				isoItem.Level == 0 &&
				!isoItem.IsUpgradeInProgress;
		}

		public static bool UsesConstruction(this IsoItemState isoItem)
		{
			return isoItem.Config.Category == IsoItemCategory.Building ||
				isoItem.Config.Category == IsoItemCategory.Decoration ||
				isoItem.Config.Category == IsoItemCategory.Landmark;
		}

		public static DooberResource GetCurrentFlowers(this IsoItemState isoItem)
		{
			return new DooberResource {
				Type = ResourceType.Flower,
				Amount = isoItem.CurrentLevelConfig().Flowers
			};
		}

		public static DooberResource GetFlowersRemovedIfSold(this IsoItemState isoItem)
		{
			return new DooberResource {
				Type = ResourceType.Flower,
				Amount = isoItem.CurrentLevelConfig().Flowers * -1
			};
		}

		public static LandmarkState GetLandmarkState(this IsoItemState isoItem, DateTime now)
		{
			// Checked in order: non-landmarks, items mid-upgrade and maxed items have no state; an
			// expired cooldown allows renovation; during cooldown an unwatched ad offers video, a
			// watched ad gives an extra shift, and any other ad state means plain cooldown.
			if (
				isoItem.Config.Category != IsoItemCategory.Landmark ||
				isoItem.IsUpgradeInProgress ||
				isoItem.HasReachedMaxLevel()
			)
			{
				return LandmarkState.None;
			}

			if (!isoItem.IsCoolingDown(now))
			{
				return LandmarkState.RenovationAvailable;
			}

			if (isoItem.VideoAdState == LandmarkVideoAdState.None)
			{
				return LandmarkState.VideoAdsAvailable;
			}

			if (isoItem.VideoAdState == LandmarkVideoAdState.Watched)
			{
				return LandmarkState.ExtraShift;
			}

			return LandmarkState.CoolingDown;
		}

		public static bool IsCoolingDown(this IsoItemState isoItem, DateTime now)
		{
			// Cooling down only while the finish time is strictly after now.
			return isoItem.LastCooldownFinished > now;
		}

		public static void StartUpgradeTimer(this IsoItemState isoItem, DateTime upgradeFinishedTime)
		{
			isoItem.IsUpgradeInProgress = true;
			isoItem.LastUpgradeFinished = upgradeFinishedTime;
		}

		public static void StartCooldownTimer(this IsoItemState isoItem, DateTime cooldownFinishedTime)
		{
			isoItem.LastCooldownFinished = cooldownFinishedTime;
		}

		public static float GetCurrentUpgradeProgress(this IsoItemState isoItem, DateTime now)
		{
			// The duration comes from the current level's config, the level being upgraded from.
			var upgradeDuration = isoItem.GetUpgradeDuration();
			if (upgradeDuration <= 0)
			{ // if the upgrade duration was zero then we're done
				return 1f;
			}
			var secondsUntilComplete = (float)isoItem.GetCurrentUpgradeProgressAsTimeSpan(now).TotalSeconds;
			// Progress rises from 0 to 1 as the finish time nears: a 100 s upgrade with 25 s left
			// gives 0.75, and a finish time already past clamps to 1.
			return 1f - Mathf.Max(secondsUntilComplete, 0f) / upgradeDuration;
		}

		public static bool IsUpgradeReadyToBeFinished(this IsoItemState isoItem, DateTime now)
		{
			return isoItem.IsUpgradeInProgress && isoItem.GetCurrentUpgradeProgress(now) >= 1f;
		}

		public static void FinishUpgrade(this IsoItemState isoItem, DateTime upgradeFinishedTime)
		{
			// A building finishing its first construction starts its coin clock at the finish
			// time, so it accrues nothing for the build period.
			if (isoItem.Config.Category == IsoItemCategory.Building && isoItem.Level == 0)
			{
				isoItem.LastCoinsCollect = upgradeFinishedTime;
			}
			isoItem.IsUpgradeInProgress = false;
			isoItem.Level += 1;
			// Resets to the MinValue marker, so GetInstantUpgradeCost treats the item as having no
			// timer.
			isoItem.LastUpgradeFinished = DateTime.MinValue;
		}
		
		public static TimeSpan GetCurrentUpgradeProgressAsTimeSpan(this IsoItemState isoItem, DateTime now)
		{
			return isoItem.LastUpgradeFinished - now;
		}
		
		public static int GetUpgradeDuration(this IsoItemState isoItem)
		{
			return isoItem.Config.LevelConfigs[isoItem.Level].Upgrade.Duration;
		}
		
		public static TimeSpan GetUpgradeDurationAsTimeSpan(this IsoItemState isoItem)
		{
			return TimeSpan.FromSeconds(isoItem.Config.LevelConfigs[isoItem.Level].Upgrade.Duration);
		}

		public static TimeSpan GetCurrentCooldownProgressAsTimeSpan(this IsoItemState isoItem, DateTime now)
		{
			return isoItem.LastCooldownFinished - now;
		}
	}
}
