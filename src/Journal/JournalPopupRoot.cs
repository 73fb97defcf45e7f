using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Journal
{
    /// <summary>
    /// The case journal of a chapter: the clues of its scenes and how many are found.
    /// </summary>
    public class JournalPopupRoot : PopupSceneRoot<JournalPopupRoot, JournalPopupController>
    {
        public Button CloseButton;
        public Button PreviousChapterButton;
        public Button NextChapterButton;
        public TextMeshProUGUI ChapterTitleText;
        public TextMeshProUGUI ProgressText;
        public RectTransform ClueContainer;
        public JournalClueView ClueEntryPrefab;
    }
}
