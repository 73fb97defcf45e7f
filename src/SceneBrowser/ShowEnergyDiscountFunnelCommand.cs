/*
 * Shows the energy discount funnel and, once the controller's Show coroutine finishes, saves the
 * tutorial state as HasSeenTutorial. Execute only builds the enumerator chain, so the save happens
 * only if the caller runs it to the end.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.SceneBrowser
{
    public class ShowEnergyDiscountFunnelCommand : ICommandAsync
    {
        [Inject]
        public FunnelEnergyDiscountController FunnelEnergyDiscountController { private get; set; }

        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public IEnumerator Execute()
        {
            return FunnelEnergyDiscountController.Show()
                .ContinueWith(() =>
                {
                    // The state is saved only after the funnel has been shown. A run stopped
                    // before that point leaves the earlier state unchanged.
                    GameStateService.Save(() =>
                    {
                        TutorialStateService.SetEnergyDiscountState(FunnelEnergyDiscountState.HasSeenTutorial);
                    });
                });
        }
    }
}
