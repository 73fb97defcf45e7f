/*
 * Loads the touch overlay scene additively and activates it without spawning any buttons, so
 * nothing on it can be pressed; UnblockTouchInFunnelCommand closes it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class BlockTouchInFunnelCommand : ICommandAsync
    {
        [Inject] public SceneLoader SceneLoader { private get; set; }

        public IEnumerator Execute()
        {
            return SceneLoader.Load<FunnelTouchOverlayController>(typeof(FunnelTouchOverlayRoot), LoadSceneMode.Additive)
                .ContinueWith((controller) => controller.Init());
        }
    }
}
