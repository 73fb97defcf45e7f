/*
 * Requests video ads ahead of time for the landmark and energy discount ad units, each only when
 * its own check says one is needed. The two checks are independent, so a single Execute may
 * request both units, and neither request is awaited.
 */
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using NLog;

namespace Alsanor.Adv5.VideoAds
{
    public class PreloadVideoAdsCommand : ICommand
    {
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public IVideoAdsService VideoAdsService { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }

        private readonly Log Log = Log.Logger<PreloadVideoAdsCommand>();

        public void Execute()
        {
            if (AreAnyLandmarkVideoAdsRequired())
            {
                Log.Info("pre requesting video ads for 'Landmarks' with ad unit id {0}", VideoAdsConstants.LandmarkAdUnitId);
                VideoAdsService.Request(VideoAdsConstants.LandmarkAdUnitId).StartAndCatch();
            }

            if (AreAnyEnergyDiscountVideoAdsRequired())
            {
                Log.Info("pre requesting video ads for 'Energy Discount' with ad unit id {0}", VideoAdsConstants.EnergyDiscountAdUnitId);
                VideoAdsService.Request(VideoAdsConstants.EnergyDiscountAdUnitId).StartAndCatch();
            }
        }

        private bool AreAnyLandmarkVideoAdsRequired()
        {
            // Each landmark config id can map to several item states, and each state gets its own
            // check command. Because Select is lazy and Any stops at the first true, no commands
            // are created after the first positive one, and with no matching states the result is
            // false.
            return LandmarkConstants.LandmarkIsoItemIds.SelectMany(id => IsoItemStateService.FindWithConfigId(id))
                .Select(landmarkIsoItemState =>
                    InjectionFactory.Create<ShouldPreloadVideoAdsForLandmarkCommand>(landmarkIsoItemState).Execute())
                .Any(shouldPreload => shouldPreload);
        }

        private bool AreAnyEnergyDiscountVideoAdsRequired()
        {
            return InjectionFactory.Create<ShouldPreloadVideoAdsForEnergyDiscountCommand>().Execute();
        }
    }
}
