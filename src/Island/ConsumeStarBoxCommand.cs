/*
 * Opens one star box or mastery box. It rolls three cards from weighted drop tables, one table per
 * card, and drops seasonal iso items or character cards where they are not allowed. For mastery
 * boxes it may swap in the seasonal item after enough boxes without one. It then builds reward
 * controllers, claims every reward and consumes the box inside a single game-state save, and sends
 * a tracking event. The filled cards are handed back as a one-value coroutine.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class ConsumeStarBoxCommand : IResultCommandAsync<StarBoxCard[]>
	{
		/// <summary>
		/// Sets the number of cards per box. CardCount - 1 (here 2) is also the last card index,
		/// which caps the Next advance and picks the drop table the seasonal item is taken from.
		/// </summary>
		private const int CardCount = 3;
		private const string SeasonalRewardId = "seasonal";

		private readonly BoxType boxType;

		public ConsumeStarBoxCommand(BoxType boxType)
		{
			this.boxType = boxType;
		}

		[Inject] public StarBoxConfigService StarBoxConfigService { private get; set; }
		[Inject] public IGameStateService GameStateService { private get; set; }
		[Inject] public StarBoxStateService StarBoxStateService { private get; set; }
		[Inject] public RewardControllerFactory RewardControllerFactory { private get; set; }
		[Inject] public SeasonalStateService SeasonalStateService { private get; set; }
		[Inject] public PhotobookStateService PhotobookStateService { private get; set; }

		/// <summary>
		/// Collects reward totals across all cards so that Track can send them as a single event.
		/// </summary>
		private class BoxOutcome
		{
			public readonly List<string> IsoItems = new List<string>();

			public int Coins;
			public int Diamonds;
			public int Compasses;

			/// <summary>
			/// Adds only the totals above zero. Because it uses dict.Add, it must be called once,
			/// on a dictionary that does not already hold these keys.
			/// </summary>
			public void AddParamsTo(IDictionary<string, object> dict)
			{
				if (Coins > 0)
				{
					dict.Add(TrackingKeys.StarBox.Coins, Coins);
				}

				if (Diamonds > 0)
				{
					dict.Add(TrackingKeys.StarBox.Diamonds, Diamonds);
				}

				if (Compasses > 0)
				{
					dict.Add(TrackingKeys.StarBox.Compasses, Compasses);
				}

				if (IsoItems.Count > 0)
				{
					// Joins the ids with commas, keeping duplicates, so the ids ["a","a","b"]
					// become "a,a,b". Aggregate throws on an empty list, which is why the Count
					// check comes first.
					string isoItems = IsoItems.Aggregate((a, b) => $"{a},{b}");
					dict.Add(TrackingKeys.StarBox.IsoItem, isoItems);
				}
			}
		}

		[Inject] public ITrackingService TrackingService { protected get; set; }

		/// <summary>
		/// The body has no yield, so every roll, save and tracking call runs as soon as Execute is
		/// called, not when the returned enumerator is stepped.
		/// </summary>
		public IEnumerator<StarBoxCard[]> Execute()
		{
			bool canDropSeasonalItems = SeasonalStateService.HasStarBoxIsoItem();
			int maxCharacterCards = PhotobookStateService.GetMaximumDroppingCards();

			// The seasonal permission is read once and used twice: to filter the normal rolls,
			// then to decide whether EnsureSeasonalItem runs.
			List<BoxCardConfig> boxCardConfigs = CreateCardConfigs(CardCount, canDropSeasonalItems, maxCharacterCards);

			if (canDropSeasonalItems)
			{
				EnsureSeasonalItem(boxCardConfigs);
			}

			// The loop below indexes controllers by card position, so the factory must return one
			// controller per config, in the same order.
			RewardController[] controllers = RewardControllerFactory.Create(boxCardConfigs.Select(config => config.Reward));

			StarBoxCard[] starBoxCards = new StarBoxCard[CardCount];
			BoxOutcome outcome = new BoxOutcome();
			for (int i = 0; i < CardCount; i++)
			{
				starBoxCards[i] = new StarBoxCard
				{
					Rarity = boxCardConfigs[i].Rarity, RewardController = controllers[i]
				};
				PrepareTrackingParameters(outcome, controllers[i]);
			}

			// Rewards are claimed and the box consumed before Track runs, so the box amounts sent
			// in tracking are the amounts after this box is used.
			ConsumeBoxes(boxType, starBoxCards);
			Track(outcome);

			return Coroutines.Coroutines.Yield(starBoxCards);
		}

		/// <summary>
		/// Re-evaluates the character-card limit before each card. With a maximum of 1: if card 0
		/// rolls a character card, the count drops to 0, and cards 1 and 2 reroll any character
		/// card.
		/// </summary>
		private List<BoxCardConfig> CreateCardConfigs(int cardCount, bool canDropSeasonalItems,
			int maxCharacterCardAmount)
		{
			List<BoxCardConfig> result = new List<BoxCardConfig>();

			for (int i = 0; i < cardCount; i++)
			{
				BoxCardConfig boxCardConfig = PickCard(boxType, i, canDropSeasonalItems, maxCharacterCardAmount > 0);

				result.Add(boxCardConfig);

				if (result[i].Reward.Type == RewardType.Charactercard)
				{
					maxCharacterCardAmount--;
				}
			}

			return result;
		}

		/// <summary>
		/// Rerolls until the reward is valid. Disallowed iso or character-card rolls are replaced
		/// with BoxCardConfig.Invalid so that the while condition forces another roll. The drop
		/// table is fetched again on every pass.
		/// </summary>
		private BoxCardConfig PickCard(BoxType type, int card, bool canDropSeasonalItems, bool canDropCharacterCard)
		{
			BoxCardConfig boxCardConfig;
			do
			{
				Dictionary<BoxCardConfig, int> dropTable = StarBoxConfigService.GetStarBoxDropTableForCard(type, card);

				WeightedRandom<BoxCardConfig> starBoxRandom = new WeightedRandom<BoxCardConfig>(dropTable);

				boxCardConfig = starBoxRandom.Next();

				//Irrelevant seasonal items can only be dropped in special cases
				//If a reward is seasonal, but we don't want to place seasonal items, we place an invalid reward and roll again
				switch (boxCardConfig.Reward.Type)
				{
					case RewardType.Iso:
						{
							if (!canDropSeasonalItems)
							{
								boxCardConfig = BoxCardConfig.Invalid;
							}

							break;
						}
					case RewardType.Charactercard:
						{
							if (!canDropCharacterCard)
							{
								boxCardConfig = BoxCardConfig.Invalid;
							}

							break;
						}
					case RewardType.Next:
						{
							//to get the actual reward (which cannot be set when creating the drop table) we repeat this card for the next card
							if (card < CardCount - 1)
							{
								card++;
							}

							break;
						}
				}
			}
			while (boxCardConfig.Reward.IsInvalid());

			return boxCardConfig;
		}

		/// <summary>
		/// Only mastery boxes are affected. A box without the seasonal item raises a counter. Once
		/// the counter reaches the threshold, it is reset and the seasonal item is forced in. A box
		/// that already has it resets the counter. With a threshold of 3, the third box in a row
		/// without it gets it.
		/// </summary>
		private void EnsureSeasonalItem(List<BoxCardConfig> boxCardConfigs)
		{
			bool seasonalItemMissing = boxType == BoxType.MasteryBox &&
				boxCardConfigs.Find(config => config.Reward.Type == RewardType.Iso && config.Reward.Id == SeasonalRewardId) == null;

			if (seasonalItemMissing)
			{
				GameStateService.Save(StarBoxStateService.IncreaseCounter);
				// The counter is checked after it is raised, so the box that reaches the threshold
				// is the box that gets the item.
				if (StarBoxStateService.GetMasteryCounter() >= StarBoxConfigService.InjectSeasonalThreshold)
				{
					GameStateService.Save(StarBoxStateService.ResetMasteryCounter);
					InjectSeasonal(boxCardConfigs);
				}
			}
			else if (boxType == BoxType.MasteryBox)
			{
				GameStateService.Save(StarBoxStateService.ResetMasteryCounter);
			}
		}

		/// <summary>
		/// Injects the seasonal item on the highest dropped card-rarity, taken from the drop table of the last card
		/// </summary>
		private void InjectSeasonal(List<BoxCardConfig> cardConfigs)
		{
			// maxRarity starts at 0 and the comparison is strict, so ties keep the earliest card.
			// Rarities [1,3,3] choose index 1. If no card's rarity is above 0, card 0 is replaced.
			int maxRarity = 0;
			int maxIndex = 0;

			for (int i = 0; i < cardConfigs.Count; i++)
			{
				int rarity = (int) cardConfigs[i].Rarity;
				if (rarity > maxRarity)
				{
					maxRarity = rarity;
					maxIndex = i;
				}
			}

			Dictionary<BoxCardConfig, int> seasonalBoxDropTable =
				StarBoxConfigService.GetStarBoxDropTableForCard(boxType, CardCount - 1);

			// First throws if the last card's drop table has no seasonal iso entry.
			BoxCardConfig seasonalBoxCardConfig = seasonalBoxDropTable.Keys
				.First(cc => cc.Reward.Type == RewardType.Iso && cc.Reward.Id == SeasonalRewardId);

			cardConfigs[maxIndex] = seasonalBoxCardConfig;
		}

		/// <summary>
		/// Only currency and iso-item controllers add to the totals; any other reward type is left
		/// out. An iso id is added once per unit of Amount, so an amount of 2 lists it twice.
		/// </summary>
		private static void PrepareTrackingParameters(BoxOutcome outcome, RewardController rewardController)
		{
			if (rewardController is CurrencyRewardController)
			{
				switch (((CurrencyRewardController) rewardController).Type)
				{
					case CurrencyType.Coins:
						outcome.Coins += rewardController.Amount;
						break;
					case CurrencyType.Diamonds:
						outcome.Diamonds += rewardController.Amount;
						break;
					case CurrencyType.Compasses:
						outcome.Compasses += rewardController.Amount;
						break;
				}
			}
			else if (rewardController is IsoItemRewardController)
			{
				for (int i = 0; i < rewardController.Amount; i++)
				{
					outcome.IsoItems.Add(rewardController.Id);
				}
			}
		}

		private void ConsumeBoxes(BoxType type, StarBoxCard[] starBoxCards)
		{
			// All claims and the box consumption sit in one save callback, so they are saved
			// together.
			GameStateService.Save(() =>
			{
				foreach (StarBoxCard card in starBoxCards)
				{
					card.RewardController.Claim();
				}

				StarBoxStateService.Consume(type);
			});
		}

		private void Track(BoxOutcome outcome)
		{
			// E1 and E2 carry the star box and mastery box amounts left after this box was
			// consumed.
			var dict = new Dictionary<string, object>
			{
				{
					TrackingKeys.StarBox.IType, boxType == BoxType.StarBox
						? TrackingValues.StarBox.Star
						: TrackingValues.StarBox.Mastery
				},
				{TrackingKeys.StarBox.UserAction, TrackingValues.StarBox.Open},
				{TrackingKeys.Purchase.E1, StarBoxStateService.GetAmount(BoxType.StarBox)},
				{TrackingKeys.Purchase.E2, StarBoxStateService.GetAmount(BoxType.MasteryBox)}
			};
			outcome.AddParamsTo(dict);

			TrackingService.Track(TrackingId.StarBox, dict);
		}
	}
}
