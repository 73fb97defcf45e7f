/*
 * Waits until a scene controller of the given type is loaded and reports itself initialized,
 * checking every tenth of a second.
 */
using System;
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class WaitForSceneControllerCommand : ICommandAsync
    {
        private readonly Type sceneControllerType;

        public WaitForSceneControllerCommand(Type sceneControllerType)
        {
            this.sceneControllerType = sceneControllerType;
        }

        [Inject] public SceneLoader SceneLoader { private get; set; }

        public IEnumerator Execute()
        {
            // There is no timeout: if the controller never loads or initializes, the enumerator
            // keeps yielding.
            while (true)
            {
                // The lookup is repeated on each pass, so a controller loaded after the wait
                // begins is still found.
                var sceneController = SceneLoader.GetLoadedController(sceneControllerType);
                if (sceneController != null && sceneController.IsInitialized)
                {
                    break;
                }
                yield return AwaitConstants.WaitTenthSecond;
            }
        }
    }
}
