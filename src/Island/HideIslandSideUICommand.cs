/*
 * Hides the island side UI by delegating to the island UI controller.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    public class HideIslandSideUICommand : ICommand
    {
        [Inject] public IslandUIController IslandUIController { get; set; }

        public void Execute()
        {
            IslandUIController.HideSideUI();
        }
    }
}
