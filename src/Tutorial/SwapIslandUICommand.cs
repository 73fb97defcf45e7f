/*
 * Replaces the normal island UI with the funnel version. It hides the island UI, switches the HUD
 * to the funnel group, and returns the additive load of the funnel island UI scene so that the
 * caller waits on that load.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Tutorial
{
    public class SwapIslandUICommand : ICommandAsync
    {
        [Inject]
        public IslandUIController IslandUIController { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        [Inject]
        public HudController HudController { private get; set; }

        public IEnumerator Execute()
        {
            IslandUIController.Hide();

            HudController.Display(HudGroupType.Funnel);

            return SceneLoader.Load<FunnelIslandUIController>(typeof(FunnelIslandUIRoot), LoadSceneMode.Additive, false);
        }
    }
}
