using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Finishes an upgrade whose timer has run out: the item goes up a level, the island's flowers
    /// are recounted, the item counts towards the season's collection, and its new look is shown.
    /// </summary>
    public class AcceptUpgradeIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public AcceptUpgradeIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public FlowerStateService FlowerStateService { private get; set; }
        [Inject] public SeasonalStateService SeasonalStateService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public IslandConstructionController IslandConstructionController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public IslandIsoItemDownloader IsoItemDownloader { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public SceneConfigService SceneConfigService { private get; set; }
        [Inject] public PopupLoader PopupLoader { private get; set; }

        public void Execute()
        {
            if (!isoItem.IsUpgradeReadyToBeFinished(Scheduler.UtcNow))
            {
                return;
            }

            bool itemWasAddedToCollection = false;
            bool rewardWasAddedToCollection = false;

            GameStateService.Save(() =>
            {
                isoItem.FinishUpgrade(Scheduler.UtcNow);
                FlowerStateService.UpdateMaxFlowers(IsoItemStateService.GetCurrentFlowers());

                // Finishing the first level makes a seasonal item count for the collection, or
                // the grand prize for the reward.
                itemWasAddedToCollection = SeasonalStateService.TryAddIsoItemToCollection(isoItem);
                rewardWasAddedToCollection = !itemWasAddedToCollection && SeasonalStateService.TryAddReward(isoItem);
            });

            IslandConstructionController.RemoveConstruction(isoItem);
            IsoItemDownloader.DownloadAndSwapVisuals(isoItem);
            IslandTooltipsController.Refresh();

            InjectionFactory.Create<ShowFloatingNumberCommand>(
                new List<DooberResource> {isoItem.GetCurrentFlowers()}, isoItem).Execute();
            HudViewControllerService.GetController(ResourceType.Flower).UpdateResource(true);

            // A scene that the new flowers reach is announced by the scene unlock popup. Its
            // controller reads its children while it sets itself up, so the root is shown first.
            var reachedScene = SceneConfigService.GetLastConfigInFlowersRange(FlowerStateService.PreviousMaxFlowers, FlowerStateService.MaxFlowers);
            if (reachedScene != null)
            {
                PopupLoader.Load<SceneUnlockPopupRoot, SceneUnlockPopupController>(LoadSceneMode.Additive, true, controller =>
                {
                    controller.SceneRoot.gameObject.SetActive(true);
                    return controller.Init(reachedScene);
                });
            }

            InjectionFactory.Create<ShowAddingSeasonalCommand>(isoItem, itemWasAddedToCollection, rewardWasAddedToCollection)
                .Execute()
                .StartAndCatch();
        }
    }
}
