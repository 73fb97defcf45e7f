/*
 * Loads the funnel speech bubble scene additively. When the load finishes, it shows the bubble for
 * the stored localisation key at the stored position.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class ShowFunnelSpeechBubbleCommand : ICommandAsync
    {
        private readonly string locaKey;
        private readonly FunnelSpeechBubbleController.Position position;

        /// <summary>
        /// The key and position are fixed at construction and used only after the scene load
        /// completes.
        /// </summary>
        public ShowFunnelSpeechBubbleCommand(string locaKey, FunnelSpeechBubbleController.Position position)
        {
            this.position = position;
            this.locaKey = locaKey;
        }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public IEnumerator Execute()
        {
            return Coroutines.Coroutines.OnComplete(SceneLoader.Load<FunnelSpeechBubbleController>(typeof(FunnelSpeechBubbleRoot), LoadSceneMode.Additive, false),
                controller => controller.ShowSpeechBubble(locaKey, position));
        }
    }
}
