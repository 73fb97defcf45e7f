/*
 * Fixed string values written into tracking parameters, grouped by event type in nested classes
 * that parallel TrackingId and TrackingKeys. Some strings appear in more than one group, such as
 * open, watch_ad, upgrade or pop_up_displayed. Their value alone cannot tell them apart; only the
 * key or the event they are sent with does.
 */
namespace Alsanor.Adv5.Services
{
    public static class TrackingValues
    {
        public static class Source
        {

            /// <summary>
            /// OutOfEnergy is the same string as Facebook.SourceOutOfEnergy.
            /// </summary>
            public static string Iso = "iso";
            /// <summary>
            /// Here this is sbrowser, while Journal.SceneBrowser is scene_browser, so the two
            /// cannot replace each other.
            /// </summary>
            public static string SceneBrowser = "sbrowser";
            public static string EndRound = "end_round";
            public static string OutOfEnergy = "out_of_energy";
            public static class Event
            {
                public static string ClearObstacles = "clear_obstacles";
                public static string SpeedUpgrade = "speed_upgrade";
                public static string RegionUnlock = "region_unlock";
                public static string ConfirmPlacement = "confirm_placement";
                public static string UpgradeBuilding = "upgrade_building";
            }
        }

        public static class Purchase
        {
            /// <summary>
            /// Timer has the same text as the TrackingKeys.Purchase.Timer key.
            /// </summary>
            public static string Timer = "timer";
            public static string Area = "area";
            public static string Upgrade = "upgrade";
            public static string Unlock = "unlock";
            public static string Shop = "shop";
            public static string Seasonal = "seasonal";
            public static string Material = "material";
			/// <summary>
			/// The same text as the TrackingKeys.Energy key, used here as a value.
			/// </summary>
			public static string Energy = "energy";
        }

        public static class StarBox
        {
            public static string UI = "ui";
            public static string OpenScreen = "open_screen";
            public static string Star = "star";
            public static string Mastery = "mastery";
            public static string Obtain = "obtain";
            public static string Open = "open";
            public static string Buy = "buy";
        }

        public static class PayFunnel
        {
            public static string Map = "map";
            public static string Popup = "popup";
            public static string DontLeave = "dont_leave";
            public static string Open = "open";
            public static string BuyProduct = "buy_product";
            /// <summary>
            /// FlowStarBox equals TrackingId.StarBox, and SourceShop equals Purchase.Shop.
            /// </summary>
            public static string FlowStarBox = "star_box";
            public static string SourceStarBoxPopup = "get_more"; 
            public static string SourceShop = "shop";
        }

        public static class Income
        {
            public static string Building = "building";
        }

		public static class Photobook
		{
			public static string Open = "open";
			public static string OpenBoxes = "open_boxes";
			public static string Start = "start";
			public static string Complete = "complete";
			/// <summary>
			/// The same string as Purchase.Unlock.
			/// </summary>
			public static string Unlock = "unlock";
		}

        public static class Journal
        {
            public static string Open = "open";
            public static string ChangeTab = "change_tab";
            public static string TapClue = "tap_clue";
            public static string TravelNow = "travel_now";
            public static string SceneBrowser = "scene_browser";
        }

		public static class Landmark
		{
			public static string Open = "open";
			public static string Renovate = "renovate";
			public static string WatchAd = "watch_ad";
			public static string Extrashift = "extrashift";
			public static string Upgrade = "upgrade";
		}

        public static class EnergyDiscount
        {
            public static string Open = "open";
            /// <summary>
            /// The same string as Landmark.WatchAd.
            /// </summary>
            public static string WatchAd = "watch_ad";
            public static string Close = "close";
            public static string UsedEnergyDiscountPerDay = "number_of_uses_today";
            public static string CurrentMaxEnergyDiscountsPerDay = "current_configured_ad_limit";
        }

        public static class VideoAds
        {
            /// <summary>
            /// Landmark matches TrackingId.Landmark. EnergyDiscount is energy_discount here, not
            /// the edisc string in TrackingId.EnergyDiscount.
            /// </summary>
            public static string Landmark = "landmark";
            public static string EnergyDiscount = "energy_discount";
            public static string Start = "start";
            public static string End = "end";
            public static string Cancel = "cancel";
            public static string Fail = "fail";
            public static string ViewCapReached = "viewcapreached";
            public static string NoInventory = "noinventory";
            public static string Request = "request";
        }

		public static class Facebook
		{
			/// <summary>
			/// PopupDisplayed has the same string as MergeState.PopupDisplayed.
			/// </summary>
			public static string PopupDisplayed = "pop_up_displayed";
			public static string PopupClosed = "pop_up_closed";
			public static string PopupLoginSuccess = "pop_up_login_success";
			public static string Login = "login";
			public static string LoginFailed = "login_failed";
			public static string Logout = "logout";
			public static string SourceOutOfEnergy = "out_of_energy";
			public static string SourceReminderPopup = "reminder_popup";
			public static string SourceSettings = "settings";
			public static string SourceTitle = "title";
			public static string SourceFbRewardPopup = "fb_reward_popup";
		}

		public static class MergeState
		{
			public static string PopupDisplayed = "pop_up_displayed";
			public static string PickNew = "pick_new";
			public static string PickOld = "pick_old";
		}
    }
}
