// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule: registers the platform store, here the StandInStore.
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }

        public override void Configure()
        {
            // The Android build's store; its receipts take the Google Play form.
            RegisterStore("GooglePlay", new StandInStore());
        }
    }
}
