/*
 * Parameter names used as keys in tracking dictionaries. Top-level names are shared across events,
 * and each nested class groups the names for one event type. Some strings repeat across groups,
 * such as user_action, e1, st1, source, order_id and vidid. All of them go into one
 * Dictionary<string, object>, so two constants with the same string overwrite each other when both
 * are set on one event.
 */
namespace Alsanor.Adv5.Services
{
    public static class TrackingKeys
    {

        /// <summary>
        /// Written by EnvironmentParameterProvider.
        /// </summary>
        public static string Env = "env";
        /// <summary>
        /// GameStateParameterProvider puts the coin count under Soc and the diamond count under
        /// Hac.
        /// </summary>
        public static string Soc = "soc";
        public static string Hac = "hac";
        public static string Energy = "energy";
        public static string EDiscount = "edisc";
        /// <summary>
        /// GameStateParameterProvider fills these keys. Chpit gets the latest chapter number, Lvl
        /// the number of scene states, Lvln the last scene id, Star the total stars, Prestige the
        /// flower maximum and Prnext the flowers needed for the next unlock.
        /// </summary>
        public static string Chpit = "chpit";
        public static string Lvl = "lvl";
        public static string Lvln = "lvln";
        public static string Star = "star";
        public static string Prestige = "prestige";
        public static string Prnext = "prnext";

        /// <summary>
        /// Rlvl and Rlvln describe the session's last started scene, and Trounds holds the total
        /// scenes played; GameStateParameterProvider sets all three.
        /// </summary>
        public static string Rlvl = "rlvl";
        public static string Rlvln = "rlvln";
        public static string Trounds = "t_rounds";
        public static string Duration = "duration";
        public static string Rounds = "rounds";
        public static string StartLvl = "startlvl";
        /// <summary>
        /// EndOfRoundParameterProvider.Prepare requires this key in the incoming data, and
        /// AddParametersTo writes it back together with RoundId.
        /// </summary>
        public static string LSource = "lsource";

        public static string RoundId = "round_id";

        public static string SWon = "s_won";
        public static string Clue = "clue";
        public static string Outcome = "outcome";
        public static string Score = "score";
        public static string Obj = "obj";
        public static string Mobj = "mobj";
        public static string Hint = "hint";
        public static string LevelStars = "s_lvl";
        public static string PerfectRound = "per";

        /// <summary>
        /// The same string as PaymentDetails.Subtype1 and Landmark.St1.
        /// </summary>
        public static string Subtype1 = "st1";
        public static string Subtype2 = "st2";

        /// <summary>
        /// Set only when end of content is reached, and then always to 1.
        /// </summary>
        public static string EndOfContent = "eoc";
        
        public static class Funnel
        {
            public static string Key = "funnel";
            public static string Op = "op";
            public static string StepD = "step_d";
            public static string StepN = "step_n";
        }

        public static class Purchase {
            public static string IType = "itype";
            public static string SType = "stype";
            public static string SType2 = "stype2";
            public static string ItemId = "itemid";
            public static string Source = "source";
            public static string Currency = "currency";
            public static string Qty = "qty";
            public static string Timer = "timer";
            public static string E1 = "e1";
            public static string E2 = "e2";
            public static string E3 = "e3";
        }

        public static class Payment
        {
            /// <summary>
            /// The only camel-case key here, and string keys match with exact case by default, so
            /// it must be written exactly like this.
            /// </summary>
            public static string Productid = "productId";
            public static string Package = "package";
            public static string OrderId = "order_id";
            public static string Price = "price";
            public static string PriceCurrencyCode = "price_currency_code";
            public static string PriceMicros = "price_micros";
            public static string PriceInUSD = "price_usd";
            public static string Item = "item";
            public static string Quantity = "quantity";
        }

        public static class PaymentDetails
        {
            public static string ErrorCode = "ec";
            public static string ErrorMessage = "em";
            public static string OrderId = "order_id";
            /// <summary>
            /// Named differently, but it holds the same source string as Purchase.Source and
            /// PayFunnel.Source.
            /// </summary>
            public static string ShopSource = "source";
            public static string Subtype1 = "st1";
        }

        public static class StarBox
        {
            public static string IType = "itype";
            public static string UserAction = "user_action";
            /// <summary>
            /// The same key string as Income.Coins.
            /// </summary>
            public static string Coins = "coins";
            public static string Diamonds = "diamonds";
            public static string Compasses = "compasses";
            /// <summary>
            /// Holds the same text as TrackingValues.Source.Iso, which is used as a value.
            /// </summary>
            public static string IsoItem = "iso";
        }

        public static class Journal
        {
            public static string UserAction = "user_action";
        }

        public static class PayFunnel
        {
            public static string Step = "step";
            public static string Item = "item";
            public static string TimeL = "time_l";
            public static string Flow = "flow";
            public static string Source = "source";   
        }

        public static class Income
        {
            public static string ISource = "isource";
            public static string Coins = "coins";
        }

        public static class LevelUp
        {
            public static string JLevel = "jlevel";
        }

        public static class VideoAds
        {
            public static string CurrentViewCap = "currentviewcap";
            public static string DailyViewCap = "dailyviewcap";
            public static string Orgn = "orgn";
            public static string UserAction = "user_action";
            public static string VideoId = "vidid";
        }

		public static class Landmark
		{
			public static string UserAction = "user_action";
            public static string E1 = "e1";
            public static string E2 = "e2";
            public static string E3 = "e3";
			public static string St1 = "st1";
			public static string VideoId = "vidid";
		}

        public static class EnergyDiscount
        {
            public static string UserAction = "user_action";
            public static string EI1 = "ei1";
            public static string EI2 = "ei2";
            public static string VideoId = "vidid";
        }

		public static class Facebook
		{
			public static string FbAction = "fb_action";
			public static string Source = "fb_source";
			public static string E1 = "e1";
		}

		public static class MergeState
		{
			public static string WAction = "w_action";
			public static string E1 = "e1";
			public static string NewId = "new_sbsuserid";
			public static string OldId = "old_sbsuserid";
			public static string Recommended = "rec";
		}
    }
}
