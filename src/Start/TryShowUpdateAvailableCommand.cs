using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.ForceUpdate;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Start
{
    /// <summary>
    /// When the store has a newer client, offers it once per installed client version with the
    /// optional update popup, and goes on with the start once it is closed.
    /// </summary>
    public class TryShowUpdateAvailableCommand : ICommandAsync
    {
        [Inject]
        public VersionService VersionService { private get; set; }

        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        [Inject]
        public ClientUpdateStateService ClientUpdateStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        [Inject]
        public LoadingController LoadingController { private get; set; }

        public IEnumerator Execute()
        {
            var clientVersion = ClientConfigService.LocalVersion.ToString();
            if (!VersionService.CanUpdate() || ClientUpdateStateService.WasUpdateOffered(clientVersion))
            {
                return Coroutines.Coroutines.Empty();
            }

            GameStateService.Save(() => ClientUpdateStateService.SetUpdateOffered(clientVersion));

            // The popup hides the loading screen, which comes back for the rest of the start.
            return SceneLoader.Load<UpdatePopupController>(typeof(UpdatePopupRoot), LoadSceneMode.Additive, true)
                .ContinueWith(controller => controller.Init(false).ContinueWith(() => controller.Await()))
                .ContinueWith(() => SceneLoader.Unload(typeof(UpdatePopupRoot)))
                .ContinueWith(() => LoadingController.Display(false, 0f));
        }
    }
}
