/*
 * Tracking event names. Most of them have nested classes of the same name in TrackingKeys and
 * TrackingValues.
 */
namespace Alsanor.Adv5.Services
{
    public static class TrackingId
    {
        public static string PaymentDetails = "payment_details";
        public static string Purchase = "purchase";
        public static string Scul = "scul";
        public static string StarBox = "star_box";
        public static string Income = "income";
        public static string PayFunnel = "pay_funnel";
		public static string Photobook = "photobook";
        public static string Journal = "journal";
        public static string LevelUp = "levelup";
        public static string VideoAds = "video_ads";
        /// <summary>
        /// A separate short event name, distinct from video_ads.
        /// </summary>
        public static string VideoAdsWebGL = "va";
        public static string Landmark = "landmark";
        /// <summary>
        /// The same string as TrackingKeys.EDiscount, which is a parameter key there.
        /// </summary>
        public static string EnergyDiscount = "edisc";
		public static string Facebook = "facebook";
		public static string MergeState = "merge_state";

    }
}
