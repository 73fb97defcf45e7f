/*
 * Loads the scene for BlurRoot additively through SceneLoader, typed to its BlurController, and
 * returns the started coroutine so the caller can wait for the load.
 */
namespace Alsanor.Adv5.Start
{
    using Core;
    using UnityEngine.SceneManagement;
    using System.Collections;

    using Coroutines;

    public class InitBlurControllerCommand : ICommandAsync
    {
        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public IEnumerator Execute()
        {
            return Coroutines.Start(SceneLoader.Load<BlurController>(typeof(BlurRoot), LoadSceneMode.Additive));
        }
    }
}
