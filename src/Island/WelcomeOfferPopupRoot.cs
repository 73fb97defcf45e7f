/*
 * Exposes the store and nag views that the controller builds its sub-controllers on.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    public class WelcomeOfferPopupRoot : PopupSceneRoot<WelcomeOfferPopupRoot, WelcomeOfferPopupController>
    {
        public WelcomeOfferStoreView StoreView;
        public WelcomeOfferNagView NagView;
    }
}
