using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// One card in the scene browser list: the play button, the card itself as a touch area, and
    /// the glow shown around the button when it is highlighted.
    /// </summary>
    public class SceneBrowserCard : MonoBehaviour
    {
        public Button Button;
        public TextMeshProUGUI ButtonText;
        public PointerListener CardButton;
        public GameObject ButtonHighlight;
    }
}
