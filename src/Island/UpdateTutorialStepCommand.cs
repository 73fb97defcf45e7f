using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Saves the tutorial step the player has reached; an empty step ends the tutorial.
    /// </summary>
    public class UpdateTutorialStepCommand : ICommand
    {
        private readonly string step;

        public UpdateTutorialStepCommand(string step)
        {
            this.step = step;
        }

        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public TutorialStateService TutorialStateService { private get; set; }

        public void Execute()
        {
            GameStateService.Save(() => TutorialStateService.UpdateStep(step));
        }
    }
}
