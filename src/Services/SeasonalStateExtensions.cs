/*
 * Derives season answers from a SeasonalState and its attached Config, which must be set before
 * any of these except the two localization key builders is called.
 */
using System;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public static class SeasonalStateExtensions
	{
		public static bool IsComplete(this SeasonalState seasonal)
		{
			return seasonal.CollectedCurrency >= seasonal.Config.CurrencyNeeded;
		}

		/// <summary>
		/// Example: an item already collected is refused if its config marks SingleReward and
		/// accepted again otherwise; ids absent from the config are always refused.
		/// </summary>
		public static bool CanCollectItem(this SeasonalState seasonal, string isoItemId)
		{
			if (!seasonal.Config.ContainsItem (isoItemId)) 
			{
				return false;
			}
			SeasonalConfig.CollectionItemConfig item = seasonal.Config.GetCollectionItem (isoItemId);
			bool reusableReward = !item.SingleReward;
			bool unclaimedReward = !seasonal.CollectedIsoItems.Contains(isoItemId);
			return reusableReward || unclaimedReward;
		}

		public static bool HasReward(this SeasonalState seasonal)
		{
			return seasonal.CollectedIsoItems.Contains(seasonal.Config.Reward.Id);
		}

		public static string MasterpieceLocaKey(this SeasonalState seasonal)
		{
			return string.Format("seasonal.{0}.masterpiece", seasonal.Id);
		}

		public static string SeasonLocaKey(this SeasonalState seasonal)
		{
			return string.Format("seasonal.{0}", seasonal.Id);
		}
    }
}
