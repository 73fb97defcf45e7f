/*
 * Plays the landmark's rewarded ad by giving the base video ad command, built with the video id,
 * the landmark ad unit and a tracking origin. A successful view marks the iso item as watched
 * inside a game state save and tracks the landmark progress with the video id.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.VideoAds;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// Shows the landmark's rewarded ad; a completed view earns an extra shift, a renovation
    /// without waiting for the cooldown.
    /// </summary>
    public class WatchLandmarkVideoAdCommand : WatchVideoAdCommand
    {
        private readonly IsoItemState isoItem;
        /// <summary>
        /// Kept besides passing it to the base, so the progress tracking can report which video was
        /// watched.
        /// </summary>
        private readonly string videoId;

        public WatchLandmarkVideoAdCommand(IsoItemState isoItem, string videoId) : base(videoId)
        {
            this.isoItem = isoItem;
            this.videoId = videoId;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }

        protected override string GetAdUnitId()
        {
            return VideoAdsConstants.LandmarkAdUnitId;
        }

        protected override Dictionary<string, object> GetTrackingData()
        {
            return new Dictionary<string, object>
            {
                {TrackingKeys.VideoAds.Orgn, TrackingValues.VideoAds.Landmark}
            };
        }

        protected override void HandleResult(VideoAdResult result)
        {
            // Any result other than Success leaves the item unchanged and tracks nothing.
            if (result == VideoAdResult.Success)
            {
                GameStateService.Save(() => isoItem.VideoAdState = LandmarkVideoAdState.Watched);
                TrackingService.TrackLandmarkProgress(isoItem, TrackingValues.Landmark.WatchAd, videoId);
            }
        }
    }
}
