/*
 * Claims a list of rewards in two phases. First it plays a doober fly animation for each non-Iso
 * reward, one after another. Then it enters placement mode for the Iso item at the grid cell under
 * the screen centre. Execute chains the phases so that placement starts only once every animation
 * coroutine has finished. Energy refill rewards turn a normalized refill into an absolute amount,
 * based on the current maximum energy.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    public class ClaimRewardsCommand : ICommandAsync
    {
        /// <summary>
        /// Holds both Iso rewards, which are placed, and all other rewards, which fly as doobers.
        /// The two groups are split by reward type.
        /// </summary>
        private readonly List<RewardController> rewards;
        /// <summary>
        /// Sorting order given to every doober, so that the doobers draw above the calling screen.
        /// </summary>
        private readonly int sortingOrder;

        public ClaimRewardsCommand(List<RewardController> rewards, int sortingOrder)
        {
            this.sortingOrder = sortingOrder;
            this.rewards = rewards;
        }

        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public IslandIsometryController IslandIsometryController { private get; set; }
        [Inject] public InventoryStateService InventoryStateService { private get; set; }
        [Inject] public EnergyOfferConfigService EnergyOfferConfigService { private get; set; }
        [Inject] public EnergyStateService EnergyStateService { private get; set; }

        public IEnumerator Execute()
        {
            return SpawnDoobers().ContinueWith(() =>
            {
                PlaceIsoItem();
            });
        }

        private void SuspendHud(ResourceType resourceType)
        {
            var hudController = HudViewControllerService.GetController(resourceType);
            hudController.PreventUpdate();
        }

        private IEnumerator SpawnDoobers()
        {
            // The chain starts empty and each reward appends one step. If there are no non-Iso
            // rewards, the empty coroutine finishes at once and placement follows right away.
            var command = Coroutines.Coroutines.Empty();

            var rewardsUsingDoobers = GetRewardsUsingDoobers();
            foreach (var rewardConfig in rewardsUsingDoobers)
            {
                // Type and amount are worked out now, while the chain is built, and not when each
                // doober flies. An energy refill therefore uses the MaxEnergy value read during
                // Execute.
                var resourceType = GetResourceType(rewardConfig);
                var amount = GetDooberAmount(rewardConfig);
                command = command.ContinueWith(() => SpawnDoobersForReward(resourceType, amount));
            }

            return command;
        }

        private IEnumerator SpawnDoobersForReward(ResourceType resourceType, int amount)
        {
            var resource = new DooberResource {Type = resourceType, Amount = amount};
            // Every doober starts at the screen centre, flies to its resource, and blocks input
            // while it flies.
            var config = new DooberFlyConfig
            {
                Direction = DooberFlyDirection.ToResource,
                Resource = resource,
                ScreenPos = new Vector2(Screen.width, Screen.height) * 0.5f,
                SortingOrder = sortingOrder,
                ShowFlourish = true,
                BlockInput = true
            };
            return InjectionFactory.Create<ResourceDooberFlyCommand>(resource.Type, config).Execute();
        }

        private void PlaceIsoItem()
        {
            IntVector gridPos = Grid.ScreenCenterToGridPosition(IslandIsometryController.SceneRoot.IsoCamera);
            // FindIsoItemId yields the Id of the first Iso reward, or null when the list has none.
            var itemState = InventoryStateService.GetItemState(FindIsoItemId());

            InjectionFactory.Create<EnterPlacementIsoItemCommand>(itemState, gridPos).Execute();
        }

        private string FindIsoItemId()
        {
            return rewards.Where(reward => reward.Config.Type == RewardType.Iso).Select(reward => reward.Id)
                .FirstOrDefault();
        }

        private List<RewardConfig> GetRewardsUsingDoobers()
        {
            return rewards.Where(c => c.Config.Type != RewardType.Iso).Select(reward => reward.Config)
                .ToList();
        }

        private ResourceType GetResourceType(RewardConfig rewardConfig)
        {
            // Rewards without a currency fall back to Energy. An energy refill, for example, maps
            // to ResourceType.Energy.
            return rewardConfig.GetCurrencyType() != CurrencyType.None
                ? rewardConfig.GetCurrencyType().ToResourceType()
                : ResourceType.Energy;
        }

        private int GetDooberAmount(RewardConfig config)
        {
            // The refill is a fraction of max energy. For example, MaxEnergy 50 with Refill 0.5
            // gives 25, and Refill 0.33 gives 16.5, which the int cast truncates to 16.
            if (config.Type == RewardType.Energyrefill)
            {
                int maxEnergy = EnergyStateService.EnergyState.MaxEnergy;
                var energyRefillReward = EnergyOfferConfigService.GetConfig(config.Id);
                var energyRefillNormalized = energyRefillReward.Refill;
                return (int) (maxEnergy * energyRefillNormalized);
            }

            return config.Amount;
        }
    }
}
