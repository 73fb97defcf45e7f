using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Unloads the dialogue screen once a dialogue is over.
    /// </summary>
    public class HideDialogueSceneCommand : ICommand
    {
        [Inject] public SceneLoader SceneLoader { private get; set; }

        public void Execute()
        {
            SceneLoader.Unload(typeof(DialogueUIRoot));
        }
    }
}
