/*
 * Moves the energy discount funnel flag from None to NewSession, but only once the scene named by
 * the tutorial threshold constant is unlocked. The change is made inside a game state save. Any
 * state other than None is left alone, so running the command again after the first change does
 * nothing.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;

namespace Features.SceneBrowser
{
    public class EnergyDiscountFunnelFlagNewSessionCommand : ICommand
    {
        [Inject]
        public SceneStateService SceneStateService { private get; set; }

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        [Inject]
        public TutorialStateService TutorialStateService { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public void Execute()
        {
            // Both conditions must hold. A player below the threshold, or one already at
            // NewSession or HasSeenTutorial, gets no save at all.
            if (SceneStateService.HasUnlocked(ConstantsService.TutorialConstantConfig.SceneVideoAdLevelThreshold) &&
                TutorialStateService.GetEnergyDiscountState() == FunnelEnergyDiscountState.None)
            {
                // The state is set inside the callback handed to Save, not before the call.
                GameStateService.Save(() =>
                                      {
                                          TutorialStateService.SetEnergyDiscountState(FunnelEnergyDiscountState
                                              .NewSession);
                                      });
            }
        }
    }
}
