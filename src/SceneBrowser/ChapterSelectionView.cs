using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// The chapter header of the scene browser with the buttons to page to the previous and next
    /// chapter.
    /// </summary>
    public class ChapterSelectionView : MonoBehaviour
    {
        public TextMeshProUGUI ChapterText;
        public Button PreviousButton;
        public Button NextButton;
    }
}
