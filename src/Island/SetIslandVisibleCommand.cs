using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Turns the island's camera off while a full-screen view covers it, and on again. With
    /// includeInput the island's touch input goes off too; showing the island always turns both
    /// back on.
    /// </summary>
    public class SetIslandVisibleCommand : ICommand
    {
        private readonly bool visible;
        private readonly bool includeInput;

        public SetIslandVisibleCommand(bool visible, bool includeInput = false)
        {
            this.visible = visible;
            this.includeInput = includeInput;
        }

        [Inject] public IslandIsometryController IslandIsometryController { private get; set; }

        public void Execute()
        {
            if (visible || includeInput)
            {
                IslandIsometryController.SetCameraAndInputActive(visible);
            }
            else
            {
                IslandIsometryController.SceneRoot.IsoCamera.enabled = false;
            }
        }
    }
}
