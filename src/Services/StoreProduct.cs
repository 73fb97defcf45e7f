using System;
using System.Linq;
using UnityEngine.Purchasing;

namespace Alsanor.Adv5.Services
{
	public class StoreProduct
	{
		/// <summary>
		/// Either argument may be null; IsAvailable reports whether both were supplied, so check it
		/// before touching Product or Config.
		/// </summary>
		public StoreProduct(StoreProductConfig config, Product product)
		{
			Config = config;
			Product = product;
		}

		/// <summary>
		/// Product details defined in the server
		/// </summary>
		public StoreProductConfig Config { get; private set; }

		/// <summary>
		/// Product details retrieved from Unity IAP Services
		/// </summary>
		public Product Product { get; private set; }

		/// <summary>
		/// Determines if the product is both defined in our game and in the app stores
		/// </summary>
		public bool IsAvailable { get { return Product != null && Config != null; } }

		/// <summary>
		/// Determines if the product is available for store
		/// </summary>
		public bool IsActive { get { return IsAvailable && Config.IsActive && Product.availableToPurchase; } }

		/// <summary>
		/// Price of product in its own Currency.
		/// </summary>
		public decimal LocalizedPrice()
		{
			// Reads Product directly, so this throws when the product was not returned by the app
			// store; check IsAvailable first.
			return Product.metadata.localizedPrice;
		}

		/// <summary>
		/// ISO 4217 currency code for the locatlized price.
		/// </summary>
		public string IsoCurrencyCode()
		{
			return Product.metadata.isoCurrencyCode;
		}

		/// <summary>
		/// Used for String representation of the price, usually with currency symbol.
		/// </summary>
		public string LocalizedPriceString()
		{
			return Product.metadata.localizedPriceString;
		}

		/// <summary>
		/// Recovers a single reward from the product and returns it.
		/// Throws exceptions if the count of rewards is not one.
		/// </summary>
		/// <returns>Single product reward</returns>
		public RewardConfig SingleReward()
		{
			// Enumerable.Single throws InvalidOperationException for zero rewards and for more
			// than one.
			return Config.Rewards.Single();
		}

		/// <summary>
		/// Recovers a single reward from the product on condition that the reward has a specific type
		/// </summary>
		/// <param name="rewardType">Specific type to look for</param>
		/// <returns>Single product reward or null</returns>
		public RewardConfig SingleRewardOrDefault(RewardType rewardType)
		{
			RewardConfig result = null;
			// The length check keeps SingleOrDefault from throwing when several rewards exist;
			// those products yield null instead.
			if (Config.Rewards.Length == 1)
			{
				result = Config.Rewards.SingleOrDefault(reward => reward.Type == rewardType);
			}

			return result;
		}

		/// <summary>
		/// Recovers a single reward from the product on condition that the reward has a specific type
		/// </summary>
		/// <param name="currencyType">Specific type to look for</param>
		/// <returns>Single product reward or null</returns>
		public RewardConfig SingleRewardOrDefault(CurrencyType currencyType)
		{
			RewardConfig rewardConfig = SingleRewardOrDefault(RewardType.Currency);
			// Null when the product has no single currency reward or the currency differs.
			bool rewardTypeIsMatching = rewardConfig != null && rewardConfig.GetCurrencyType() == currencyType;
			return rewardTypeIsMatching ? rewardConfig : null;
		}

		/// <summary>
		/// Builds a localisation key such as "popup.coins.pack1.title"; throws unless the product
		/// has exactly one reward.
		/// </summary>
		public string GetTitleTextKey()
		{
			string rewardId = SingleReward().Id;
			return string.Format("popup.{0}.{1}.title", rewardId, Config.Id);
		}
	}
}
