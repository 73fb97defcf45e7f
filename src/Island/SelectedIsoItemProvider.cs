using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The item the player has selected on the island, or null.
    /// </summary>
    public class SelectedIsoItemProvider
    {
        public IsoItemState SelectedIsoItem { get; set; }
    }
}
