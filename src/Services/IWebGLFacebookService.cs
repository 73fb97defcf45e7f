using System.Collections.Generic;
using Facebook.Unity;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The Graph calls of the Facebook canvas store: its products, the purchases not yet
    /// consumed, and consuming one.
    /// </summary>
    public interface IWebGLFacebookService
    {
        IEnumerator<IGraphResult> FetchProducts();

        IEnumerator<IGraphResult> FetchPendingPurchases();

        IEnumerator<IGraphResult> ConsumePayment(string purchaseToken);
    }
}
