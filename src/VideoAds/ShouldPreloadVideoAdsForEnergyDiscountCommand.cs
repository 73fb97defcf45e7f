/*
 * Decides whether video ads for the energy discount should be preloaded. The answer is true only
 * when the tutorial threshold scene is unlocked, scenes are not already discounted, the discount
 * is not hidden, and a discount is still available. The && chain stops at the first check that
 * fails.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.VideoAds
{
    internal class ShouldPreloadVideoAdsForEnergyDiscountCommand : IResultCommand<bool>
    {
        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        public bool Execute()
        {
            var sceneLevelThreshold = ConstantsService.TutorialConstantConfig.SceneVideoAdLevelThreshold;
            return SceneStateService.HasUnlocked(sceneLevelThreshold) &&
                   !EnergyStateService.AreScenesDiscounted() &&
                   !EnergyStateService.IsDiscountHidden() &&
                   EnergyStateService.IsDiscountAvailable();
        }
    }
}
