using System.Collections;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Shows the HUD counters of a group; the fade starts at once, the coroutine ends with it.
    /// </summary>
    public class DisplayHudCommand : ICommandAsync
    {
        private readonly HudGroupType hudType;

        public DisplayHudCommand(HudGroupType hudType)
        {
            this.hudType = hudType;
        }

        [Inject]
        public HudController HudController { private get; set; }

        public IEnumerator Execute()
        {
            return HudController.Display(hudType).Await();
        }
    }
}
