/*
 * Keeps the current chapter between 1 and the latest chapter, drives the header text and both
 * paging buttons from it, and reports button-driven changes to one listener. Init must run first
 * because every other method uses the view. SetLatestChapter should come before
 * SetCurrentChapterNumber, since the clamp reads latestChapter. Only button presses call the
 * listener; the setters only refresh the view.
 */
using System;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Pages between chapter 1 and the latest chapter it was given; the listener gets the new
    /// chapter and the direction, -1 for back and 1 for forward.
    /// </summary>
    public class ChapterSelectionViewController : IDisposable
    {
        private const int PreviousDirection = -1;
        private const int NextDirection = 1;

        [Inject] public LocalisationService LocalisationService { private get; set; }

        private ChapterSelectionView view;
        private Action<int, int> onChangeChapter;
        private int currentChapter = 1;
        private int latestChapter = 1;

        public void Init(ChapterSelectionView view)
        {
            this.view = view;
            view.PreviousButton.onClick.AddListener(() => ChangeChapter(PreviousDirection));
            view.NextButton.onClick.AddListener(() => ChangeChapter(NextDirection));
        }

        public void Dispose()
        {
            view.PreviousButton.onClick.RemoveAllListeners();
            view.NextButton.onClick.RemoveAllListeners();
            onChangeChapter = null;
        }

        public void SetListener(Action<int, int> onChangeChapter)
        {
            this.onChangeChapter = onChangeChapter;
        }

        public void SetLatestChapter(int latestChapter)
        {
            this.latestChapter = latestChapter;
            UpdateView();
        }

        public void SetCurrentChapterNumber(int chapterNumber)
        {
            // Clamps into 1..latestChapter: with a latest chapter of 3, a request of 5 gives 3 and
            // a request of 0 gives 1. If latestChapter were below 1, Max wins and the result is 1.
            currentChapter = Math.Max(1, Math.Min(chapterNumber, latestChapter));
            UpdateView();
        }

        public void Display()
        {
            view.gameObject.SetActive(true);
            UpdateView();
        }

        public void Hide()
        {
            view.gameObject.SetActive(false);
        }

        private void ChangeChapter(int direction)
        {
            var chapter = currentChapter + direction;
            // At either end the press is ignored, with no view update and no callback, so the
            // listener never gets an out-of-range chapter.
            if (chapter < 1 || chapter > latestChapter) {
                return;
            }

            currentChapter = chapter;
            UpdateView();
            // The view is refreshed before the listener runs, so the header and buttons already
            // show the new chapter when it is called.
            onChangeChapter?.Invoke(currentChapter, direction);
        }

        private void UpdateView()
        {
            view.ChapterText.text = LocalisationService.GetText("popup.scene_browser.chapter", "number", currentChapter);
            view.PreviousButton.interactable = currentChapter > 1;
            view.NextButton.interactable = currentChapter < latestChapter;
        }
    }
}
