/*
 * Ends touch blocking by closing the overlay, which despawns its pooled buttons and deactivates
 * its root.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class UnblockTouchInFunnelCommand : ICommand
    {
        [Inject] public FunnelTouchOverlayController FunnelTouchOverlayController { private get; set; }

        public void Execute()
        {
            FunnelTouchOverlayController.Close();
        }
    }
}
