using UnityEngine.Purchasing;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The texts of the purchase failed popup for each failure, e.g. "popup.purchase_failed.usercancelled.title".
    /// </summary>
    public static class PurchaseFailureReasonExtensions
    {
        public static string FailureTitleKey(this PurchaseFailureReason reason)
        {
            return string.Format("popup.purchase_failed.{0}.title", reason.ToString().ToLower());
        }

        public static string FailureMessageKey(this PurchaseFailureReason reason)
        {
            return string.Format("popup.purchase_failed.{0}.body", reason.ToString().ToLower());
        }
    }
}
