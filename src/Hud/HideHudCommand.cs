using System.Collections;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Hides the HUD counters; the fade starts at once, the coroutine ends with it.
    /// </summary>
    public class HideHudCommand : ICommandAsync
    {
        [Inject]
        public HudController HudController { private get; set; }

        public IEnumerator Execute()
        {
            return HudController.Hide().Await();
        }
    }
}
