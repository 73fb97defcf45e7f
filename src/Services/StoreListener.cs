using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Connects the game to the store: starts it with the products, lists the products on sale
	/// and runs a purchase up to its validation.
	/// </summary>
	public interface StoreListener : IDisposable
	{
		void Init(ConfigurationBuilder configs, Action<StoreProduct, List<RewardController>> onPurchaseSuccess, Action<StoreProduct, PurchaseFailureReason> onPurchaseFailed);

		IEnumerable<StoreProduct> GetActiveProducts();

		IEnumerator<bool> InitiatePurchase(StoreProduct storeProduct);

		bool IsNotInitialised();
	}
}
