/*
 * Connects Unity IAP to the game's products and rewards. Init starts UnityPurchasing, and
 * OnInitialized pairs each server product config with its Unity product. InitiatePurchase starts a
 * store purchase and returns an enumerator that waits while purchaseInfo is pending, then yields
 * whether the purchase succeeded. ProcessPurchase sends receipts to the validation service and
 * keeps the transaction pending until the validation result either confirms it, with or without
 * the success callback, or marks it failed. The shared purchaseInfo ties the request, the store
 * callbacks and the waiting enumerator together, and the state field makes callbacks return early
 * after Dispose.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using Promises;

using Alsanor.Adv5.Core;
using NLog;
using Alsanor.Coroutines;
using Alsanor.Services.Payment;
using UnityEngine.Purchasing;
using Alsanor.Foundation.Json;
using UnityEngine;
using System.Globalization;

namespace Alsanor.Adv5.Services
{
	public class DefaultStoreListener : StoreListener, IStoreListener, IDisposable
	{
		private readonly Log Log = NLog.Log.Logger<IStoreListener>();

		[Inject]
		public StoreProductConfigService StoreProductConfigService { private get; set; }

		[Inject]
		public IPaymentValidationService PaymentValidationService { private get; set; }

		[Inject]
		public RewardControllerFactory RewardControllerFactory { private get; set; }

		/// <summary>
		/// Returned before initialization, so callers enumerate nothing instead of reading the
		/// still-null products map.
		/// </summary>
		List<StoreProduct> emptyProducts = new List<StoreProduct>();
		/// <summary>
		/// Moves from Uninitialized to Initializing in Init, then to Initialized or back to
		/// Uninitialized in the init callbacks, and to Disposed in Dispose.
		/// </summary>
		StoreListenerState state;
		IStoreController storeController;
		Dictionary<string, StoreProduct> products;
		/// <summary>
		/// Holds the single purchase in flight. It is read by AwaitPurchase, set by
		/// InitiatePurchase or TryCreatePurchaseInfo, and cleared by HandlePurchaseResult and
		/// Dispose.
		/// </summary>
		PurchaseInfo purchaseInfo;
		Action<StoreProduct, List<RewardController>> onPurchaseSuccess;
		Action<StoreProduct, PurchaseFailureReason> onPurchaseFailed;

		public void Init(ConfigurationBuilder configs, Action<StoreProduct, List<RewardController>> onPurchaseSuccess, Action<StoreProduct, PurchaseFailureReason> onPurchaseFailed)
		{
			// Calls made while initializing or already initialized are ignored. After
			// OnInitializeFailed the state returns to Uninitialized, so Init can be retried.
			if (state == StoreListenerState.Uninitialized)
			{
				state = StoreListenerState.Initializing;
				this.onPurchaseSuccess = onPurchaseSuccess;
				this.onPurchaseFailed = onPurchaseFailed;
				UnityPurchasing.Initialize(this, configs);
			}
		}

		public IEnumerable<StoreProduct> GetActiveProducts()
		{
			// Where is lazy, so the IsActive filter runs each time the caller enumerates the
			// result.
			return state == StoreListenerState.Initialized ? products.Values.Where(p => p.IsActive) : emptyProducts;
		}

		public IEnumerator<bool> InitiatePurchase(StoreProduct storeProduct)
		{
			// Replaces any earlier purchaseInfo, so only the newest purchase is tracked.
			purchaseInfo = new PurchaseInfo(storeProduct);
			purchaseInfo.Initiate();
			storeController.InitiatePurchase(storeProduct.Product);

			// The enumerator first yields while the purchase is pending, then HandlePurchaseResult
			// yields the final success flag and clears purchaseInfo.
			return AwaitPurchase().ContinueWith(HandlePurchaseResult);
		}

		public bool IsNotInitialised()
		{
			// Also true while a purchase is pending, so callers treat the store as busy until that
			// purchase resolves.
			return state != StoreListenerState.Initialized || (purchaseInfo != null && purchaseInfo.IsPending);
		}

		#region IStoreListener implementation

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			if (state == StoreListenerState.Disposed)
				return;

			storeController = controller;
			// ToDictionary throws on duplicate config ids. WithID gives null for ids the store
			// lacks, which leaves that StoreProduct unavailable and inactive.
			products = StoreProductConfigService.Configs.ToDictionary(config => config.Id, config => new StoreProduct(config, storeController.products.WithID(config.Id)));
			state = StoreListenerState.Initialized;

			Log.Debug("initialised");
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			if (state == StoreListenerState.Disposed)
				return;

			Log.Warn("Initialisation failed with error: {0}", error);
			// Going back to Uninitialized is what lets a later Init call start again.
			state = StoreListenerState.Uninitialized;
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs arguments)
		{
			if (state == StoreListenerState.Disposed)
				return PurchaseProcessingResult.Pending;

			Log.Debug("process purchase");

			bool receiptIsMissing = arguments.purchasedProduct == null || !arguments.purchasedProduct.hasReceipt;
			if (receiptIsMissing)
			{
				// With no receipt there is nothing to validate. Complete lets Unity IAP finish the
				// transaction, and any tracked purchase is failed.
				return ClearPaymentQueue();
			}
			else
			{
				return ValidatePurchase(arguments);
			}
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
		{
			if (state == StoreListenerState.Disposed)
				return;

			Log.Debug("Purchase failed with error: {0}", reason);
			
            TrackFailedPurchase(product,reason);

			// A failure with no tracked purchase is only sent to tracking; the failure callback is
			// not invoked.
			if (purchaseInfo != null)
			{
				onPurchaseFailed(purchaseInfo.StoreProduct, reason);
				purchaseInfo.Failed();
			}
		}

		#endregion IStoreListener implementation

		PurchaseProcessingResult ValidatePurchase(PurchaseEventArgs arguments)
		{
			Log.Debug("validate purchase: {0}", arguments.purchasedProduct.definition.id);
			// Purchases that reach this point without InitiatePurchase, such as ones redelivered
			// at startup, get a PurchaseInfo here; a pending one is kept.
			TryCreatePurchaseInfo(arguments.purchasedProduct.definition.id);
			// This must run before CreateTrackingData, which reads RewardControllers.
			purchaseInfo.RewardControllers = CreateRewardControllers(purchaseInfo.StoreProduct.Config.Rewards);
    		var trackingData = CreateTrackingData(arguments.purchasedProduct.metadata);
			PaymentValidationService.Validate(arguments.purchasedProduct.receipt, trackingData, OnValidationComplete, OnValidationFailed);
			// The transaction stays open until OnPurchaseSuccess or OnPurchaseInvalid calls
			// ConfirmPendingPurchase.
			return PurchaseProcessingResult.Pending;
		}

		void OnValidationComplete(PaymentValidationResult result)
		{
			if (state == StoreListenerState.Disposed) 
			return;
			Log.Debug("purchase {0} validated with result: {1}", purchaseInfo.StoreProduct.Config.Id, result);

			switch (result)
			{
				// A receipt the server has already seen is handled like a fresh success, so the
				// rewards are still handed to the success callback and the transaction is
				// confirmed.
				case PaymentValidationResult.Success:
				case PaymentValidationResult.AlreadyValidated:
					OnPurchaseSuccess();
					break;
				case PaymentValidationResult.Failure:
					OnPurchaseInvalid();
					break;
				case PaymentValidationResult.Error:
					// Here the purchase is not confirmed, so Unity IAP keeps the transaction
					// pending.
					OnNetworkingErrorWhileValidating();
					break;
			}
		}

		PurchaseProcessingResult ClearPaymentQueue()
		{
			if (purchaseInfo != null)
			{
				purchaseInfo.Failed();
			}

			return PurchaseProcessingResult.Complete;
		}

		void OnPurchaseSuccess()
		{
			onPurchaseSuccess(purchaseInfo.StoreProduct, purchaseInfo.RewardControllers);
			purchaseInfo.Successful();
			// Confirming last means the success callback has already received the rewards before
			// the store transaction is finished.
			storeController.ConfirmPendingPurchase(purchaseInfo.StoreProduct.Product);
		}

		void OnPurchaseInvalid()
		{
			purchaseInfo.Failed();
			// An invalid receipt is still confirmed so the store stops redelivering it, but no
			// success callback is made.
			storeController.ConfirmPendingPurchase(purchaseInfo.StoreProduct.Product);
		}

		void OnNetworkingErrorWhileValidating()
		{
			purchaseInfo.Failed();
			// Marks the purchase failed so the waiting enumerator ends, then throws without
			// confirming the transaction.
			throw new Exception("Server Error during payment validation.");
		}

		void OnValidationFailed(Exception error)
		{
			purchaseInfo.Failed();
			throw error;
		}

		void TryCreatePurchaseInfo(string productId)
		{
			bool shouldCreateNew = purchaseInfo == null || !purchaseInfo.IsPending;
			if (shouldCreateNew)
			{
				// The dictionary indexer throws KeyNotFoundException for a product id that has no
				// server config.
				StoreProduct product = products[productId];
				purchaseInfo = new PurchaseInfo(product);
				purchaseInfo.Initiate();
			}
		}

		List<RewardController> CreateRewardControllers(RewardConfig[] configs)
		{
			List<RewardController> result = new List<RewardController>();
			// Builds one controller per reward config, in config order.
			foreach (RewardConfig config in configs)
			{
				RewardController controller = RewardControllerFactory.Create(config);
				result.Add(controller);
			}

			return result;
		}

		IEnumerator AwaitPurchase()
		{
			// Ends when the purchase is no longer pending, or when purchaseInfo is cleared, for
			// example by Dispose.
			while (purchaseInfo != null && purchaseInfo.IsPending)
			{
				yield return null;
			}

			Log.Debug("Await purchase processed");
		}

		IEnumerator<bool> HandlePurchaseResult()
		{
			bool success = purchaseInfo.Success;
			// Clearing purchaseInfo makes IsNotInitialised report ready again, and lets the next
			// ProcessPurchase create a fresh PurchaseInfo.
			purchaseInfo = null;

			return success.Yield();
		}

		#region IDisposable implementation

		public void Dispose()
		{
			// Callbacks that arrive after this see Disposed and return early.
			state = StoreListenerState.Disposed;
			purchaseInfo = null;
		}

		#endregion

		#region TRACKING

		[Inject]
		public ITrackingService TrackingService { private get; set; }

        private void TrackFailedPurchase(Product product, PurchaseFailureReason reason)
        {
            var trackingData = TrackingService.PaymentDefaultParamters();
            // The code is the enum's integer value and the message is the lower-cased enum name,
            // so PaymentDeclined becomes "paymentdeclined".
            trackingData.Add(TrackingKeys.PaymentDetails.ErrorCode, (int)reason);
            trackingData.Add(TrackingKeys.PaymentDetails.ErrorMessage, reason.ToString().ToLower());
            trackingData.Add(TrackingKeys.PaymentDetails.OrderId, product.transactionID);
            trackingData.Add(TrackingKeys.PaymentDetails.Subtype1, product.definition.storeSpecificId);
            TrackingService.Track(TrackingId.PaymentDetails, trackingData);
        }


        private Dictionary<string, object> CreateTrackingData(ProductMetadata metadata)
        {
            var result = TrackingService.PaymentDefaultParamters();
            // Using en-US fixes the decimal separator, so a price of 4.99 is written as "4.99" and
            // not "4,99".
            var localizationCulture = CultureInfo.CreateSpecificCulture("en-US");

            result.Add(TrackingKeys.Payment.Productid, purchaseInfo.StoreProduct.Config.Id);
            result.Add(TrackingKeys.Payment.Price, metadata.localizedPrice.ToString(localizationCulture));
            result.Add(TrackingKeys.Payment.PriceCurrencyCode, metadata.isoCurrencyCode);
            // For example, 4.99 times 1000000 gives 4990000. The cast to long drops any fraction
            // left below one micro.
            result.Add(TrackingKeys.Payment.PriceMicros, ((long)(metadata.localizedPrice * 1000000)).ToString());
            result.Add(TrackingKeys.Payment.PriceInUSD, purchaseInfo.StoreProduct.Config.USDPrice);

            // A single reward reports its own id and amount. Zero or several rewards report the
            // product id with quantity 1.
            if (purchaseInfo.RewardControllers.Count == 1)
            {
                RewardController controller = purchaseInfo.RewardControllers.Single();
                result.Add(TrackingKeys.Payment.Item, controller.Id);
                result.Add(TrackingKeys.Payment.Quantity, controller.Amount);
            }
            else
            {
                result.Add(TrackingKeys.Payment.Item, purchaseInfo.StoreProduct.Config.Id);
                result.Add(TrackingKeys.Payment.Quantity, 1);
            }

            return result;
        }
    #endregion
	}
}
