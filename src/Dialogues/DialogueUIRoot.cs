using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Scene references for the dialogue screen: speaker name, line text, the custom background and
    /// the full-screen button that dismisses the current line.
    /// </summary>
    public class DialogueUIRoot : SceneRoot<DialogueUIRoot, DialogueUIController>
    {
        public TextMeshProUGUI SpeakerNameText;
        public TextMeshProUGUI LineText;
        /// <summary>
        /// Shown only for lines that have a custom background.
        /// </summary>
        public Image Background;
        public Button ContinueButton;
    }
}
