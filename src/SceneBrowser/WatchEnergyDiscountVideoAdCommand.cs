/*
 * Energy discount version of the base video ad command. It supplies the ad unit id, adds tracking
 * data with the current discount count, the daily cap and the energy discount origin, and handles
 * the ad result. A Success result saves the scenes as discounted and asks the scene browser to
 * schedule its discount update. Every result is logged at debug level, and no other result changes
 * any state.
 */
using System.Collections.Generic;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.VideoAds;
using Alsanor.Coroutines;
using Log = NLog.Log;

namespace Alsanor.Adv5.SceneBrowser
{
    internal class WatchEnergyDiscountVideoAdCommand : WatchVideoAdCommand
    {
        private readonly Log Log = Log.Logger<WatchEnergyDiscountVideoAdCommand>();

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SceneBrowserController SceneBrowserController { private get; set; }

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        /// <summary>
        /// The video id from the popup is passed to the base command unchanged.
        /// </summary>
        public WatchEnergyDiscountVideoAdCommand(string videoId) : base(videoId)
        {
        }

        protected override string GetAdUnitId()
        {
            return VideoAdsConstants.EnergyDiscountAdUnitId;
        }

        protected override Dictionary<string, object> GetTrackingData()
        {
            var dic = new Dictionary<string, object>();
            // The same two values that the popup sends as EI1 and EI2 are reported here under
            // video ad keys.
            dic.Add(TrackingKeys.VideoAds.CurrentViewCap, EnergyStateService.EnergyState.DiscountAmount);
            dic.Add(TrackingKeys.VideoAds.DailyViewCap, ConstantsService.EnergyConstantsConfig.MaxEnergyDiscountsPerDay);
            dic.Add(TrackingKeys.VideoAds.Orgn, TrackingValues.VideoAds.EnergyDiscount);
            return dic;
        }

        protected override void HandleResult(VideoAdResult result)
        {
            Log.Debug("Video ad result: {0}", result.ToString());

            // Only Success grants the discount. The scene browser update is scheduled after the
            // save call.
            if (result == VideoAdResult.Success)
            {
                GameStateService.Save(EnergyStateService.SetScenesDiscounted);
                SceneBrowserController.ScheduleEnergyDiscountUpdate();
            }
        }
    }
}
