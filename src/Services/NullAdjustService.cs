namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// For platforms without Adjust: events go nowhere.
    /// </summary>
    public class NullAdjustService : IAdjustService
    {
        public void Init()
        {
        }

        public void Track(string eventToken)
        {
        }

        public void TrackPurchase(double price, string currencyCode)
        {
        }
    }
}
