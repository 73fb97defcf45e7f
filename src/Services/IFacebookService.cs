/*
 * The Facebook SDK: coroutine init, login state, the player's id and name, logout, and event and
 * purchase tracking.
 */
using System.Collections;

namespace Alsanor.Adv5.Services
{
    public interface IFacebookService
    {
        IEnumerator Init();

        bool IsLoggedIn();

        string FacebookId();

        string FacebookName();

        void Logout();

        void Track(string eventName);

        void TrackPurchase(float price, string currencyCode);
    }
}
