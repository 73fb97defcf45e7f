/*
 * Init sets whether chapter selection is allowed, builds the entries of the requested chapter,
 * tracks the opening and then chains base set-up, display and listeners. ShowChapter is the only
 * place entries are built: it records the shown chapter, destroys the previous entries and
 * instantiates one view per clue from a hidden template. The chapter buttons step from the chapter
 * stored there, and CanShowChapter both hides those buttons and rejects their taps. Entries are
 * destroyed again on close, after the hide completes, and on Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Journal
{
    /// <summary>
    /// Lists the clues of a chapter's hidden-object scenes in order: a found clue shows its
    /// picture and name, one still hidden a lock. With chapter selection the player can leaf to
    /// the other chapters reached so far. Closing returns to the scene browser on the chapter
    /// shown.
    /// </summary>
    public class JournalPopupController : PopupSceneController<JournalPopupController, JournalPopupRoot>
    {
        [Inject] public SceneConfigService SceneConfigService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public ClueImageService ClueImageService { private get; set; }
        [Inject] public SceneBrowserController SceneBrowserController { private get; set; }

        /// <summary>
        /// Views instantiated by AddEntry and owned by this popup; ClearEntries destroys them on
        /// chapter change, close and Dispose.
        /// </summary>
        private readonly List<JournalClueView> entries = new List<JournalClueView>();
        private int chapterNumber;
        /// <summary>
        /// Set once in Init; when false, CanShowChapter rejects every chapter, so both chapter
        /// buttons stay hidden and their taps do nothing.
        /// </summary>
        private bool allowChapterSelection;

        public IEnumerator Init(int chapterNumber, bool allowChapterSelection)
        {
            this.allowChapterSelection = allowChapterSelection;
            // The template is switched off so that only the clones, which AddEntry turns on, are
            // visible.
            SceneRoot.ClueEntryPrefab.gameObject.SetActive(false);
            ShowChapter(chapterNumber);
            Track(TrackingValues.Journal.Open);

            // The scene browser turned input off while it moved to the journal.
            EventSystemService.EnableEventSystem();

            return base.Init().ContinueWith(() => Display()).ContinueWith(() => AddListeners());
        }

        public override void Dispose()
        {
            ClearEntries();
            base.Dispose();
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            // The lambdas read chapterNumber when tapped, so they step from whichever chapter is
            // shown at that moment.
            SceneRoot.PreviousChapterButton.onClick.AddListener(() => ChangeChapter(chapterNumber - 1));
            SceneRoot.NextChapterButton.onClick.AddListener(() => ChangeChapter(chapterNumber + 1));
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.PreviousChapterButton.onClick.RemoveAllListeners();
            SceneRoot.NextChapterButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            RemoveListeners();
            Track(TrackingValues.Journal.SceneBrowser);
            SceneBrowserController.SetChapterToFocus(chapterNumber, 0, true);
            SceneBrowserController.DisplayChapterSelection();
            // The scene browser is told which chapter to focus before the hide, and the entries
            // are destroyed only once the hide has finished.
            Hide(true, ClearEntries);
        }

        private void ChangeChapter(int chapter)
        {
            if (!CanShowChapter(chapter))
            {
                return;
            }

            Track(TrackingValues.Journal.ChangeTab);
            ShowChapter(chapter);
        }

        private bool CanShowChapter(int chapter)
        {
            // Allowed chapters run from 1 to the latest reached: with the latest at 3, chapter 3
            // hides the next button and chapter 1 hides the previous one.
            return allowChapterSelection && chapter >= 1 && chapter <= SceneStateService.GetLatestChapterNumber();
        }

        private void ShowChapter(int chapter)
        {
            chapterNumber = chapter;
            ClearEntries();

            int found = 0;
            int total = 0;
            // Only hidden-object scenes add clues; other scenes of the chapter are skipped.
            foreach (SceneConfig config in SceneConfigService.GetConfigs(chapter).Where(config => config.IsHiddenObjectScene))
            {
                SceneState state = SceneStateService.GetScene(config.SceneId);
                int foundClues = state != null ? state.Clues : 0;

                for (int i = 0; i < config.ClueIds.Length; i++)
                {
                    // The saved clue count marks the first clue ids as found: with 5 ids and Clues
                    // at 2, the first two show and the last three are locked. A scene with no
                    // saved state has all its clues locked.
                    bool isFound = i < foundClues;
                    AddEntry(config, config.ClueIds[i], isFound);
                    total++;
                    found += isFound ? 1 : 0;
                }
            }

            SceneRoot.ChapterTitleText.text = LocalisationService.GetText("popup.journal.chapter", "chapter", chapter);
            SceneRoot.ProgressText.text = string.Format("{0}/{1}", found, total);
            SceneRoot.PreviousChapterButton.gameObject.SetActive(CanShowChapter(chapter - 1));
            SceneRoot.NextChapterButton.gameObject.SetActive(CanShowChapter(chapter + 1));
        }

        private void AddEntry(SceneConfig config, string clueId, bool isFound)
        {
            JournalClueView entry = UnityEngine.Object.Instantiate(SceneRoot.ClueEntryPrefab, SceneRoot.ClueContainer, false);
            entry.gameObject.SetActive(true);
            entry.FoundMark.SetActive(isFound);
            entry.Locked.SetActive(!isFound);
            entry.ClueImage.gameObject.SetActive(isFound);
            // Locked entries get no sprite; found ones look up the image by scene number and clue
            // id.
            entry.ClueImage.sprite = isFound ? ClueImageService.GetClue(config.GetSceneNumber(), clueId) : null;
            entry.NameText.text = isFound ? LocalisationService.GetText("clue." + clueId) : "?";
            // The entry button only records the tap for tracking.
            entry.Button.onClick.AddListener(() => Track(TrackingValues.Journal.TapClue));
            entries.Add(entry);
        }

        private void ClearEntries()
        {
            foreach (JournalClueView entry in entries)
            {
                entry.DestroyOwner();
            }

            // The list is emptied after the views are destroyed, so it never holds a destroyed
            // view.
            entries.Clear();
        }

        private void Track(string action)
        {
            TrackingService.Track(TrackingId.Journal, new Dictionary<string, object>
            {
                {TrackingKeys.Journal.UserAction, action}
            });
        }
    }
}
