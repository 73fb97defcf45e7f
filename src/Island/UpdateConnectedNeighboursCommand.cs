/*
 * Picks a sprite for each connectable item from the sprite registry and puts it on the item's
 * view. The items come either from the list given to the first constructor or, when that list is
 * null, from the item of the second constructor plus its grid neighbours at the given position.
 * Items whose view controller cannot be found are left as they are.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Redraws connectable items (fences, paths) with the piece that matches their connected
    /// neighbours: either the given items, or one item and the items around a grid position.
    /// </summary>
    public class UpdateConnectedNeighboursCommand : ICommand
    {
        /// <summary>
        /// Set only by the first constructor; when it is null, Execute builds the list from isoItem
        /// and position instead.
        /// </summary>
        private readonly IEnumerable<IsoItemState> isoItems;
        private readonly IsoItemState isoItem;
        private readonly IntVector position;

        public UpdateConnectedNeighboursCommand(IEnumerable<IsoItemState> isoItems)
        {
            this.isoItems = isoItems;
        }

        public UpdateConnectedNeighboursCommand(IsoItemState isoItem, IntVector position)
        {
            this.isoItem = isoItem;
            this.position = position;
        }

        [Inject] public GridMap GridMap { private get; set; }
        [Inject] public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        public void Execute()
        {
            IEnumerable<IsoItemState> items = isoItems ?? GetItemAndNeighbours();

            // Only connectable items get a new sprite; every other item in the list is ignored.
            foreach (IsoItemState item in items.Where(item => item.Config.Behaviour.IsConnectable).ToList())
            {
                IsoItemViewController viewController = IsoItemViewControllerService.GetViewController(item);
                // Items with no view controller are skipped rather than failing the whole update.
                if (viewController != null)
                {
                    viewController.SetSprite(IsoItemSpriteRegistry.GetSprite(item));
                }
            }
        }

        private IEnumerable<IsoItemState> GetItemAndNeighbours()
        {
            var items = new List<IsoItemState> {isoItem};
            // The item is already first in the list, so it is filtered out of the neighbours to
            // keep it from being redrawn twice.
            items.AddRange(GridMap.GetNeighbours(isoItem, position).Where(neighbour => neighbour != isoItem));
            return items;
        }
    }
}
