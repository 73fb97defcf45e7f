/*
 * Resets the dragged temporary position to the item's origin and leaves movement mode without
 * saving game state, unlike the confirm path, which moves the item on the grid.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Puts a moved item back where it was and deselects it.
    /// </summary>
    public class CancelMovementIsoItemCommand : ICommand
    {
        private readonly IsoItemState isoItem;

        public CancelMovementIsoItemCommand(IsoItemState isoItem)
        {
            this.isoItem = isoItem;
        }

        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Execute()
        {
            isoItem.TempPosition = isoItem.Origin;
            isoItem.IsInMovementMode = false;
            // Deselection runs after the reset, with the item already back at its origin.
            InjectionFactory.Create<DeselectionCommand>().Execute();
        }
    }
}
