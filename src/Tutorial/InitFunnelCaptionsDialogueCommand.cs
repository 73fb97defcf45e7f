/*
 * Prepares the dialogue UI for captions and shows the first caption line.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public class InitFunnelCaptionsDialogueCommand : ICommand
    {
        private readonly DialogueLineConfig config;

        public InitFunnelCaptionsDialogueCommand(DialogueLineConfig config)
        {
            this.config = config;
        }

        [Inject] public DialogueUIController DialogueUIController { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { get; set; }

        public void Execute()
        {
            // Each advance in the dialogue UI creates and runs a new
            // ShowNextCaptionOrFinishCommand, which moves the caption queue on by one.
            DialogueUIController.SetupForFunnel(() => InjectionFactory.Create<ShowNextCaptionOrFinishCommand>().Execute());
            // The dialogue root is activated before the line is displayed.
            DialogueUIController.SceneRoot.gameObject.SetActive(true);
            DialogueUIController.DisplayLine(config);
        }
    }
}
