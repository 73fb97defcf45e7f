using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Hands a dialogue set's own backgrounds to the loaded dialogue screen.
    /// </summary>
    public class SetDialogueCustomBackgroundsCommand : ICommand
    {
        private readonly Sprite[] backgrounds;

        [Inject] public DialogueUIController DialogueUIController { private get; set; }

        public SetDialogueCustomBackgroundsCommand(Sprite[] backgrounds)
        {
            this.backgrounds = backgrounds;
        }

        public void Execute()
        {
            DialogueUIController.SetCustomBackgrounds(backgrounds);
        }
    }
}
