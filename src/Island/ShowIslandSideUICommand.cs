/*
 * Shows the island side UI through the island UI controller, but only when SelectedIsoItemProvider
 * reports that no iso item is selected.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    public class ShowIslandSideUICommand : ICommand
    {
        [Inject] public IslandUIController IslandUIController { get; set; }
        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }

        public void Execute()
        {
            if (SelectedIsoItemProvider.SelectedIsoItem == null)
            {
                IslandUIController.ShowSideUI();
            }
        }
    }
}
