/*
 * Drives the season lifecycle over a persistent SeasonalState. Init attaches the config for the
 * stored id. UpdateSeasonalState closes an ended or inactive season, opens or schedules the next
 * one, and arms a timer that calls it again at the season's end. The tutorial season keeps its
 * start and end in the state itself, while other seasons read them from their config.
 */
using System;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	public class SeasonalStateService : IDisposable
	{
		[Inject]
		public SeasonalConfigService SeasonalConfigService {private get; set; }
		[Inject]
		public IScheduler Scheduler {private get; set; }
		[Inject]
		public IGameStateService GameStateService {private get; set; }
		[Inject]
		public IsoItemConfigService IsoItemConfigService {private get; set; }
		[Inject]
		public IsoItemStateService IsoItemStateService {private get; set; }
		[Inject]
		public InventoryStateService InventoryStateService {private get; set; }

		public SeasonalState SeasonalState
		{
			get;
			private set;
		}

		public bool IsSeasonalActive
		{
			get
			{
				// Both checks are needed: a cleared state has a null id, and Config stays null if
				// no config was attached for the id.
				return !string.IsNullOrEmpty(SeasonalState.Id) && SeasonalState.Config != null;
			}
		}

		/// <summary>
		/// Pending start or end timer; each schedule call disposes the previous one first, so at
		/// most one is pending.
		/// </summary>
		IDisposable scheduledAction;

		public void Init(SeasonalState seasonalState)
		{
			SeasonalState = seasonalState;
			SeasonalState.Config = SeasonalConfigService.GetConfig(SeasonalState.Id);
		}

		public void Dispose()
		{
			scheduledAction.SafeDispose();
		}

		public bool TryAddIsoItemToCollection(IsoItemState isoItem)
		{
			if (CanAddIsoItemToCollection(isoItem))
			{
				GameStateService.Save(() =>
					{
						SeasonalState.CollectedIsoItems.Add(isoItem.Id);
						// Currency is added on every successful collection, so reusable items keep
						// adding their CurrencyAmount.
						SeasonalState.CollectedCurrency += SeasonalState.Config.GetCollectionItem(isoItem.Id).CurrencyAmount;
					});
				return true;
			}
			else
			{
				return false;
			}
		}
		public bool CanAddIsoItemToCollection(IsoItemState isoItem)
		{
			// Only level 1 items count toward the collection.
			return
				isoItem.Level == 1 &&
				IsSeasonalActive &&
				SeasonalState.CanCollectItem(isoItem.Id);
		}

		public bool CanAddReward(IsoItemState isoItem)
		{
			return
			IsSeasonalActive &&
			!SeasonalState.HasReward() &&
			SeasonalState.Config.IsReward(isoItem.Id);
		}

		public bool TryAddReward(IsoItemState isoItem)
		{
			if (CanAddReward(isoItem))
			{
				GameStateService.Save(() =>
					{
						SeasonalState.CollectedIsoItems.Add(isoItem.Id);
					});
				return true;
			}
			else
			{
				return false;
			}
		}

		public bool HasStarBoxIsoItem()
		{
			if (IsSeasonalActive) 
			{
				var allItems = IsoItemConfigService.GetConfigsBySeasonal(SeasonalState.Config);
				return allItems.Any(i => i.IsDroppedByBox);
			}
			return false;
		}

		public List<IsoItemConfig> GetStarBoxIsoItems()
		{ 
			if (IsSeasonalActive)
			{
				var allItems = IsoItemConfigService.GetConfigsBySeasonal(SeasonalState.Config);
				return allItems.Where(i => i.IsDroppedByBox).ToList();
			}
			return new List<IsoItemConfig>();
		}

		public DooberResource GetCurrencyToBeAdded(IsoItemState isoItem)
		{
			return new DooberResource { Type = ResourceType.Seasonal, Amount = SeasonalState.Config.GetCollectionItem(isoItem.Id).CurrencyAmount };
		}

		public void NotificationShown()
		{
			GameStateService.Save(() =>
				{
					SeasonalState.NotificationShown = Scheduler.UtcNow;
				});
		}

		public void CollectionCompleteShown()
		{
			GameStateService.Save(() =>
				{
					SeasonalState.CollectionCompleted = Scheduler.UtcNow;
				});
		}

		public void EnableTutorialSeason()
		{
			SeasonalConfig tutorialSeasonConfig = SeasonalConfigService.GetConfig("tutorial");

			// The tutorial id is excluded so the tutorial config itself is never picked as the
			// active season.
			var activeSeason = 
				SeasonalConfigService.Configs.FirstOrDefault(config => 
					config.StartTime < Scheduler.UtcNow && 
					config.EndTime > Scheduler.UtcNow && 
					config.Id != "tutorial");

			if (activeSeason != null)
			{
				double timeTillEnd = activeSeason.GetTimeTillEnd(Scheduler.UtcNow).TotalDays;
				// Example: an active season with 25 days left (over 21), or with no more than
				// TutorialMinDuration days left, gives the tutorial TutorialMinDuration days from
				// now; a remaining span between the two makes the tutorial end with it.
				if (timeTillEnd <= SeasonalConfig.TutorialMinDuration || timeTillEnd > 21d)
				{
					tutorialSeasonConfig.EndTime = Scheduler.UtcNow.AddDays(SeasonalConfig.TutorialMinDuration);
				}
				else
				{
					tutorialSeasonConfig.EndTime = activeSeason.EndTime;
				}
			}
			else
			{
				tutorialSeasonConfig.EndTime = Scheduler.UtcNow.AddDays(SeasonalConfig.TutorialMinDuration);
			}
			// These writes change the config object returned by GetConfig, and
			// SetSeasonalStateFromConfig then copies its times into the state.
			tutorialSeasonConfig.StartTime = Scheduler.UtcNow;

			SetSeasonalStateFromConfig(tutorialSeasonConfig);
			UpdateSeasonalState();
		}

		public void UpdateSeasonalState()
		{
			DateTime now = Scheduler.UtcNow;

			// HasEnded is reached only when the season is active, since GetSeasonEnd needs Config
			// for non-tutorial seasons.
			if (!IsSeasonalActive || HasEnded())
			{
				GameStateService.Save(() =>
					{
						// The reward is granted before clearing because TryAddRewardToInventory
						// needs the id, Config and collected currency that ClearSeasonalState
						// wipes.
						TryAddRewardToInventory();
						ClearSeasonalState();
					});
				

				var nextSeasonal = SeasonalConfigService.GetNextConfig(Scheduler.UtcNow);
				if (nextSeasonal.HasValue)
				{
					// A season already running is entered at once; a future one gets a timer that
					// reruns this method at its start.
					if (nextSeasonal.Value.HasStarted(now))
					{
						GameStateService.Save(() =>
							{
								SetSeasonalStateFromConfig(nextSeasonal.Value);
							});
					}
					else
					{
						ScheduleSeasonalStart(nextSeasonal.Value, now);
					}
				}
			}

			if (IsSeasonalActive)
			{
				ScheduleSeasonalEnd();
			}
		}

		public DateTime GetSeasonStart()
		{
			// Tutorial times are stored in the state when the tutorial starts rather than read
			// from config; other seasons use their config times.
			return IsInTutorialSeason () ? SeasonalState.StartTime : SeasonalState.Config.StartTime;
		}

		public DateTime GetSeasonEnd()
		{
			return IsInTutorialSeason () ? SeasonalState.EndTime : SeasonalState.Config.EndTime;
		}

		public bool HasEnded()
		{
			return Scheduler.UtcNow >= GetSeasonEnd ();
		}

		public TimeSpan GetTimeLeft()
		{
			return GetSeasonEnd() - Scheduler.UtcNow;
		}

		private bool IsInTutorialSeason()
		{
			return SeasonalState.Id == "tutorial";
		}

		private void ScheduleSeasonalStart(SeasonalConfig nextSeasonal, DateTime utcNow)
		{
			scheduledAction.SafeDispose();
			scheduledAction = Scheduler.Schedule(
				this.GetType().ToString(),
				() => UpdateSeasonalState(),
				nextSeasonal.GetTimeTillStart(utcNow));
		}

		private void ScheduleSeasonalEnd()
		{
			scheduledAction.SafeDispose();
			scheduledAction = Scheduler.Schedule(
				this.GetType().ToString(),
				() => UpdateSeasonalState(),
				GetTimeLeft());
		}

		public void TryAddRewardToInventory()
		{
			// All four must hold: season active, currency target met, reward not already collected
			// into the season, and the reward item not already in inventory.
			if (IsSeasonalActive && 
				SeasonalState.IsComplete() &&
				!SeasonalState.HasReward() &&
				!InventoryStateService.ContainsIsoItemId(SeasonalState.Config.Reward.Id))
			{
				var seasonalReward = IsoItemConfigService.GetConfig(SeasonalState.Config.Reward.Id);
				// If no item config exists for the reward id, nothing is granted.
				if (seasonalReward.HasValue)
				{
					IsoItemConfig resultIsoItem = seasonalReward.Value;
					InventoryStateService.AddItem(IsoItemStateService.CreateIsoItemFromConfig(resultIsoItem, IntVector.Zero));
				}
			}
		}

		private void ClearSeasonalState()
		{
			SeasonalState.Id = null;
			SeasonalState.StartTime = new DateTime();
			SeasonalState.EndTime = new DateTime();
			SeasonalState.NotificationShown = new DateTime();
			SeasonalState.CollectedIsoItems.Clear();
			SeasonalState.CollectedCurrency = 0;
			SeasonalState.CollectionCompleted = new DateTime();

			// With Config null, IsSeasonalActive is false until a new season is set.
			SeasonalState.Config = null;
		}

		private void SetSeasonalStateFromConfig(SeasonalConfig config)
		{
			SeasonalState.Id = config.Id;
			SeasonalState.CollectedIsoItems.Clear();
			SeasonalState.CollectedCurrency = 0;
			SeasonalState.Config = config;

			// Non-tutorial seasons leave StartTime and EndTime untouched because GetSeasonStart
			// and GetSeasonEnd read those seasons' times from config.
			if (IsInTutorialSeason()) 
			{
				SeasonalState.StartTime = config.StartTime;
				SeasonalState.EndTime = config.EndTime;
			}
		}
	}
}
