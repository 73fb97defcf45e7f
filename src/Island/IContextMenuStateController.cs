using System;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// One view of the island context menu, shown for the selected item while it is in a given
    /// state (placement, movement, construction, or a category).
    /// </summary>
    public interface IContextMenuStateController : IDisposable
    {
        void Display(IsoItemState isoItem);

        void Hide();

        /// <summary>
        /// Called repeatedly while the menu runs its update, e.g. while the item is dragged.
        /// </summary>
        void Update();

        void OnBackButton();
    }
}
