// Stand-in for the Adjust SDK wrapper (the SDK is not part of the first commit): events are written to the log.
namespace Alsanor.Adv5.Services
{
    public class MobileAdjustService : IAdjustService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<MobileAdjustService>();

        private bool isInitialised;

        public void Init()
        {
            isInitialised = true;
            Log.Info("Adjust started");
        }

        public void Track(string eventToken)
        {
            if (isInitialised)
            {
                Log.Info("Adjust event {0}", eventToken);
            }
        }

        public void TrackPurchase(double price, string currencyCode)
        {
            if (isInitialised)
            {
                Log.Info("Adjust revenue {0} {1}", price, currencyCode);
            }
        }
    }
}
