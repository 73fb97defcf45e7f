using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// The travel screen's shop button: flowers come from buying decorations, so the browser
    /// closes and the shop opens over the island.
    /// </summary>
    public class OpenShopFromSceneBrowserCommand : ICommand
    {
        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public SceneBrowserController SceneBrowserController { private get; set; }

        public void Execute()
        {
            SceneBrowserController.Close();
            InjectionFactory.Create<ShowShopCommand>().Execute();
        }
    }
}
