/*
 * Sets up Unity IAP with a Facebook purchasing module plus the standard module, registering each
 * configured product as consumable. It passes the builder and the success and failure callbacks to
 * StoreListener. Callers wait with AwaitServiceInitialized, then list products by category and buy
 * them. A success records payment history and claims rewards inside one game-state save, then
 * forces a save and reports the price to Adjust and Facebook. A failure opens an additive popup
 * keyed by the failure reason. Hard reload stays disabled while a purchase is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Log = NLog.Log;

namespace Alsanor.Adv5.Services
{
  public class InAppPurchasingService : IDisposable
  {
    readonly Log Log = Log.Logger<InAppPurchasingService>();

    private ConfigurationBuilder configurationBuilder;

    [Inject] public InjectionFactory InjectionFactory { private get; set; }
    [Inject] public StoreProductConfigService StoreProductConfigService { private get; set; }
    [Inject] public IGameStateService GameStateService { private get; set; }
    [Inject] public IAdjustService AdjustService { private get; set; }
    [Inject] public IFacebookService FacebookService { private get; set; }
    [Inject] public PopupLoader PopupLoader { private get; set; }
    [Inject] public LifeCycleService LifeCycleService { private get; set; }
    [Inject] public IScheduler Scheduler { private get; set; }
    [Inject] public PaymentStateService PaymentStateService { private get; set; }
    [Inject] public StoreListener StoreListener { private get; set; }

    public void Init()
    {
      Log.Debug("Start initializing InAppPurchasingService");
      configurationBuilder = CreateConfigurationBuilder();
      StoreListener.Init(configurationBuilder, OnPurchaseSuccess, OnPurchaseFailed);
    }

    public IEnumerator<bool> AwaitServiceInitialized()
    {
      // Reuses the builder created in Init, so Init must have run first; before that,
      // configurationBuilder is still null.
      StoreListener.Init(configurationBuilder, OnPurchaseSuccess, OnPurchaseFailed);

      // Yields false each step while the listener is not initialised. Example: ready at once gives
      // a single true. Still not ready after more than 5 seconds of Scheduler time gives a final
      // false, so callers should read the last value.
      var startTime = Scheduler.UtcNow;
      var result = true;
      // as long as the store listener isn't initialized, yield false.
      while (!IsInitialised())
      {
        var now = Scheduler.UtcNow;
        if ((now - startTime).TotalSeconds > 5)
        {
          result = false;
          break;
        }
        yield return false;
      }
      yield return result;
    }

    public List<StoreProduct> GetActiveProducts(StoreCategory category)
    {
      Assert.That(IsInitialised(), "Store not initialised. Use AwaitServiceInitialized() beforehand.");
      // Keeps a product only if its category matches, it has at least one reward and no reward is
      // invalid. A product with an empty reward list is dropped.
      return StoreListener.GetActiveProducts()
                          .Where(product => product.Config.Category == category
                                            && product.Config.Rewards.Any()
                                            && product.Config.Rewards.All(reward => !reward.IsInvalid()))
                          .ToList();
    }

    public IEnumerator<bool> BuyStoreProduct(StoreProduct storeProduct)
    {
      Assert.That(IsInitialised(), "Store not initialised. Use AwaitServiceInitialized() beforehand.");
      // An inactive product yields false at once, before hard reload is touched.
      if (!storeProduct.IsActive)
      {
        return Coroutines.Coroutines.Yield(false);
      }

      // Hard reload is switched back on only in the continuation, that is, once the purchase
      // enumerator delivers its result, whether success or failure.
      LifeCycleService.DisableHardReload();

      return StoreListener.InitiatePurchase(storeProduct)
                          .ContinueWith(result =>
                          {
                            LifeCycleService.EnableHardReload();
                            return result;
                          });
    }

    public bool IsInitialised()
    {
      return !StoreListener.IsNotInitialised();
    }

    private ConfigurationBuilder CreateConfigurationBuilder()
    {
      var storeType = InjectionFactory.Create<FacebookPurchasingModule>();
      var builder = ConfigurationBuilder.Instance(storeType, StandardPurchasingModule.Instance());

      foreach (var storeProductConfig in StoreProductConfigService.Configs)
      {
        // Every configured id is registered as a consumable.
        builder.AddProduct(storeProductConfig.Id, ProductType.Consumable);
      }
      return builder;
    }

    private void OnPurchaseSuccess(StoreProduct product, List<RewardController> rewardControllers)
    {
      // History and reward claims run inside one Save callback. The forced save follows, and
      // tracking comes only after the state has been written.
      GameStateService.Save(() =>
      {
        PaymentStateService.AddToHistory(product.Config.Id);
        ApplyRewards(rewardControllers);
      });
      GameStateService.ForceSaveGameState();
      TrackPurchase(product);
    }

    private void OnPurchaseFailed(StoreProduct product, PurchaseFailureReason reason)
    {
      PopupLoader.Load<PurchaseFailed.PurchaseFailedPopupRoot, PurchaseFailed.PurchaseFailedPopupController>(
        LoadSceneMode.Additive, true,
        controller => controller.Init(reason.FailureTitleKey(), reason.FailureMessageKey()));
    }

    private void ApplyRewards(List<RewardController> rewardControllers)
    {
      foreach (RewardController controller in rewardControllers)
      {
        controller.Claim();
      }
    }

    private void TrackPurchase(StoreProduct product)
    {
      // Same price sent as a double to Adjust and as a float to Facebook.
      var price = (double) product.LocalizedPrice();
      var currencyCode = product.IsoCurrencyCode();
      AdjustService.TrackPurchase(price, currencyCode);
      FacebookService.TrackPurchase((float) price, currencyCode);
    }

    public void Dispose()
    {
      StoreListener.SafeDispose();
    }
  }
}
