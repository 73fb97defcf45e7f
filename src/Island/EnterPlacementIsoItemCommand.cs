/*
 * Puts an iso item into placement mode. It first clears any selection. Then, inside a game-state
 * save, it either moves an existing item to the given position or creates a new item from a config
 * there. Finally it flags placement mode, creates the item's view, selects it, validates its
 * origin, hides the tooltips and starts swapping in downloaded visuals.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class EnterPlacementIsoItemCommand : ICommand
    {
        [Inject] public InjectionFactory InjectionFactory { get; set; }
        [Inject] public IsoItemStateService IsoItemStateService { get; set; }
        [Inject] public IsoItemViewFactory IsoItemViewFactory { get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { get; set; }
        [Inject] public IGameStateService GameStateService { get; set; }
        [Inject] public IslandIsoItemDownloader IsoItemDownloader { get; set; }

        /// <summary>
        /// Not readonly, because the config constructor leaves it null and CreateIsoItem fills it
        /// in later.
        /// </summary>
        private IsoItemState isoItem;
        private readonly IsoItemConfig config;
        private readonly IntVector position;

        #region Constructors
        public EnterPlacementIsoItemCommand(IsoItemConfig config, IntVector position)
        {
            this.config = config;
            this.position = position;
        }

        public EnterPlacementIsoItemCommand(IsoItemState isoItem, IntVector position)
        {
            this.isoItem = isoItem;
            this.position = position;
        }
        #endregion

        public void Execute()
        {
            InjectionFactory.Create<DeselectionCommand>().Execute();

            // The constructor decides the branch: an existing state is moved, while a config-only
            // command builds a new state.
            if (isoItem != null)
            {
                PlaceIsoItem();
            }
            else
            {
                CreateIsoItem();
            }

            // Set before SelectionCommand runs, because the context menu's SwitchCurrentState
            // checks IsInPlacementMode first and then shows the placement menu.
            isoItem.IsInPlacementMode = true;
            IsoItemViewController isoItemViewController = IsoItemViewFactory.Create(isoItem);
            InjectionFactory.Create<SelectionCommand>(isoItem).Execute();
            // Origin has just been set to position in either branch, so validation runs at the
            // requested spot.
            isoItemViewController.ValidatePosition(isoItem.Origin);
            IslandTooltipsController.Hide();
            IsoItemDownloader.DownloadAndSwapVisuals(isoItem);
        }

        private void PlaceIsoItem()
        {
            GameStateService.Save(() =>
            {
                isoItem.Origin = position;
            });
        }

        private void CreateIsoItem()
        {
            GameStateService.Save(() =>
            {
                isoItem = IsoItemStateService.CreateIsoItemFromConfig(config, position);
            });
        }
    }
}
