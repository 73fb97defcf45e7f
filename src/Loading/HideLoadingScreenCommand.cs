using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Loading
{
    /// <summary>
    /// Fades the loading screen out without waiting for it.
    /// </summary>
    public class HideLoadingScreenCommand : ICommand
    {
        [Inject]
        public LoadingController LoadingController { private get; set; }

        public void Execute()
        {
            LoadingController.Hide().StartAndCatch();
        }
    }
}
