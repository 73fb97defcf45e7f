using System.Collections;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Plays the lines set up in DialogueSession on the dialogue screen, loading the screen when it
    /// is not preloaded; finishes after the last line is dismissed. Subclasses set up the session
    /// before calling Execute here.
    /// </summary>
    public class ShowDialogueSceneCommand : ICommandAsync
    {
        [Inject] public SceneLoader SceneLoader { private get; set; }

        protected DialogueSession DialogueSession { get; private set; }

        public ShowDialogueSceneCommand()
        {
            DialogueSession = new DialogueSession();
        }

        public virtual IEnumerator Execute()
        {
            return SceneLoader.Load<DialogueUIController>(typeof(DialogueUIRoot), LoadSceneMode.Additive, false)
                .ContinueWith(controller => controller.Play(DialogueSession));
        }
    }
}
