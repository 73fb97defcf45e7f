/*
 * Tracks one purchase attempt: the product, the reward controllers to claim, and a pending flag
 * and a success flag. Initiate moves them forward, then Successful or Failed settles them.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
  public class PurchaseInfo
  {
    public StoreProduct StoreProduct;
    public List<RewardController> RewardControllers;
    public bool IsPending { get; private set; }
    public bool Success { get; private set; }

    public PurchaseInfo(StoreProduct storeProduct)
    {
      StoreProduct = storeProduct;
    }

    public void Initiate()
    {
      IsPending = true;
    }

    /// <summary>
    /// Afterwards IsPending is false and Success true. Failed leaves both false, as does a new
    /// object that was never initiated.
    /// </summary>
    public void Successful()
    {
      Success = true;
      IsPending = false;
    }

    public void Failed()
    {
      Success = false;
      IsPending = false;
    }
  }
}
