/*
 * Loads the touch overlay scene additively and hands it a list of touch targets, then waits until
 * one of them is pressed.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class AwaitMultiTouchCommand
    {
        private readonly List<FunnelTouchOverlayButton> buttons;

        public AwaitMultiTouchCommand(List<FunnelTouchOverlayButton> buttons)
        {
            this.buttons = buttons;
        }

        [Inject] public SceneLoader SceneLoader { private get; set; }

        /// <summary>
        /// The enumerator yields null while waiting and then the pressed button; the overlay
        /// disposes every button in the shared list after the press.
        /// </summary>
        public IEnumerator<FunnelTouchOverlayButton> Execute()
        {
            return SceneLoader.Load<FunnelTouchOverlayController>(typeof(FunnelTouchOverlayRoot), LoadSceneMode.Additive)
                .ContinueWith((controller) => controller.InitAndAwaitTouch(buttons));
        }
    }
}
