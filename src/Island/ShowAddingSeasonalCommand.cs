/*
 * Plays the feedback after an iso item was added to the seasonal collection or the season's reward
 * was added. For an added item with a positive currency amount it shows a floating number, flies
 * doobers from the item's screen position to the resource and refreshes the island's seasonal
 * progress button once they land. An added reward only refreshes the button, and every other case
 * returns an empty coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    #region Command

    public class ShowAddingSeasonalCommand : ICommandAsync
    {
        private readonly IsoItemState isoItem;
        private readonly bool itemWasAddedToCollection;
        private readonly bool rewardWasAddedToCollection;

        public ShowAddingSeasonalCommand(IsoItemState isoItem, bool itemWasAddedToCollection,
            bool rewardWasAddedToCollection)
        {
            this.rewardWasAddedToCollection = rewardWasAddedToCollection;
            this.itemWasAddedToCollection = itemWasAddedToCollection;
            this.isoItem = isoItem;
        }

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public IslandUIController IslandUIController { private get; set; }

        [Inject]
        public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        [Inject]
        public IslandIsometryController IslandIsometryController { private get; set; }

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public SeasonalSpriteRegistry SeasonalSpriteRegistry { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public IEnumerator Execute()
        {
            // The item flag is checked first: if both flags are set, the reward branch is not
            // taken. An added item with zero currency returns the empty coroutine without
            // refreshing the button.
            if (this.itemWasAddedToCollection)
            {
                var newlyAddedCurrency = this.SeasonalStateService.GetCurrencyToBeAdded(this.isoItem);
                if (newlyAddedCurrency.Amount > 0)
                {
                    var list = new List<DooberResource> {newlyAddedCurrency};
                    this.ShowFloatingNumber(list);

                    // The button updates only after the doober flight coroutine ends.
                    return this.ShowDoobers(newlyAddedCurrency)
                        .ContinueWith(() => { this.TryUpdateSeasonalProgressButton(); });
                }
            }
            else if (this.rewardWasAddedToCollection)
            {
                this.TryUpdateSeasonalProgressButton();
            }

            return Coroutines.Coroutines.Empty();
        }

        private IEnumerator ShowDoobers(DooberResource resource)
        {
            var viewController = this.IsoItemViewControllerService.GetViewController(this.isoItem);
            var worldPos = viewController.GetViewCenterPosition();
            // The item's world center is projected through the isometry camera because the flight
            // config takes a screen position.
            var screenPos = this.IslandIsometryController.SceneRoot.IsoCamera.WorldToScreenPoint(worldPos);

            // Doobers fly toward the resource, draw at the island UI canvas sorting order and
            // leave input unblocked.
            var config = new DooberFlyConfig
            {
                Direction = DooberFlyDirection.ToResource,
                Resource = resource,
                ScreenPos = screenPos,
                SortingOrder = this.IslandUIController.SceneRoot.Canvas.sortingOrder,
                ShowFlourish = true,
                KeepCollision = false,
                BlockInput = false,
            };

            var sprite = this.SeasonalSpriteRegistry.GetSprite("seasonal_icon_filled");

            return this.InjectionFactory.Create<ResourceDooberFlyCommand>(resource.Type, config, sprite).Execute();
        }

        private void TryUpdateSeasonalProgressButton()
        {
            // Refreshes only while the island UI is visible.
            if (this.SceneLoader.IsVisible<IslandUIRoot>())
            {
                this.IslandUIController.UpdateSeasonalProgressButton();
            }
        }

        private void ShowFloatingNumber(List<DooberResource> resources)
        {
            this.InjectionFactory.Create<ShowFloatingNumberCommand>(resources, this.isoItem).Execute();
        }
    }

    #endregion
}
