/*
 * Opens the shop popup in funnel mode for the garden chairs item. It reads that item's config,
 * loads the shop popup scene additively and, once the load finishes, passes the config to the
 * controller's funnel setup.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class ShowFunnelShopCommand : ICommandAsync
    {

        [Inject]
        public SceneLoader SceneLoader { private get; set; }
        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }
        
        public IEnumerator Execute()
        {
            var isoConfig = IsoItemConfigService.GetConfig(Tutorial.FunnelConstants.GardenChairsId);
            var config = isoConfig.Value;
            return Coroutines.ContinueWith(SceneLoader.Load<ShopPopupController>(typeof(ShopPopupRoot), LoadSceneMode.Additive, true),
                controller => controller.InitForFunnel(null, config));
        }
    }
}
