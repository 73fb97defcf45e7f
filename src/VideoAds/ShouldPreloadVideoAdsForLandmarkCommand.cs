using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.VideoAds
{
    /// <summary>
    /// A landmark needs an ad preloaded while it is cooling down and its ad for this cooldown has
    /// not been watched yet, which is when its context menu offers the ad.
    /// </summary>
    internal class ShouldPreloadVideoAdsForLandmarkCommand : IResultCommand<bool>
    {
        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public IVideoAdsService VideoAdsService { private get; set; }

        private readonly IsoItemState landmarkIsoItemState;

        public ShouldPreloadVideoAdsForLandmarkCommand(IsoItemState landmarkIsoItemState)
        {
            this.landmarkIsoItemState = landmarkIsoItemState;
        }

        public bool Execute()
        {
            return VideoAdsService.IsSupported() &&
                   landmarkIsoItemState.GetLandmarkState(Scheduler.UtcNow) == LandmarkState.VideoAdsAvailable;
        }
    }
}
