using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// The horizontal list of one chapter: position 0 is the journal card, position n the card of
    /// the chapter's scene n. Sets the cards up for a chapter, centres a card and pages the cards
    /// out and in.
    /// </summary>
    public class SceneBrowserListController : IDisposable
    {
        private const int JournalCardIndex = 0;
        private const float CenterDuration = 0.4f;
        private const float CardTransitionStagger = 0.05f;

        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public SceneConfigService SceneConfigService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public CacheStateService CacheStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }

        private readonly SceneBrowserListView view;
        private readonly List<HOSceneCardController> sceneCards = new List<HOSceneCardController>();
        private SceneBrowserCardController journalCard;
        private Action<SceneConfig, Button> onSelectScene;
        private Action<int> onOpenJournal;
        private int chapterNumber;
        private int sceneCount;
        private Tween centerTween;
        private Future<object> setupFuture;

        public SceneBrowserListController(SceneBrowserListView view)
        {
            this.view = view;
        }

        public void Init()
        {
            journalCard = InjectionFactory.Create<SceneBrowserCardController>();
            journalCard.Init(view.JournalCard, view.LeftCardPosition, view.RightCardPosition);
            view.JournalCard.Button.onClick.AddListener(() => onOpenJournal?.Invoke(chapterNumber));

            foreach (var card in view.SceneCards) {
                var controller = InjectionFactory.Create<HOSceneCardController>();
                controller.Init(card, view.LeftCardPosition, view.RightCardPosition, OnSceneSelected);
                sceneCards.Add(controller);
            }
        }

        public void Dispose()
        {
            setupFuture.SafeDispose();
            centerTween.Kill();
            view.JournalCard.Button.onClick.RemoveAllListeners();
            journalCard.SafeDispose();
            foreach (var card in sceneCards) {
                card.SafeDispose();
            }
        }

        public void SetListeners(Action<SceneConfig, Button> onSelectScene, Action<int> onOpenJournal)
        {
            this.onSelectScene = onSelectScene;
            this.onOpenJournal = onOpenJournal;
        }

        /// <summary>
        /// Fills the cards with the chapter's scenes, then centres the card at centerOnCardIndex, or
        /// the latest unlocked scene when asked and the chapter is the latest one, or in the clue
        /// tutorial the second scene. Cards without a scene in this chapter are hidden.
        /// </summary>
        public void SetChapter(int chapterNumber, int centerOnCardIndex, bool centerOnLatestScene, bool isTutorialActive)
        {
            this.chapterNumber = chapterNumber;
            var configs = SceneConfigService.GetConfigs(chapterNumber);
            sceneCount = Mathf.Min(configs.Count, sceneCards.Count);

            for (var i = 0; i < sceneCards.Count; i++) {
                var card = sceneCards[i];
                card.Reset();
                card.HighlightButton(false);
                var hasScene = i < sceneCount;
                view.SceneCards[i].gameObject.SetActive(hasScene);
                if (hasScene) {
                    card.Setup(configs[i]);
                }
            }

            var cardIndex = centerOnCardIndex;
            if (isTutorialActive) {
                cardIndex = 2;
            } else if (centerOnLatestScene && chapterNumber == SceneStateService.GetLatestChapterNumber()) {
                cardIndex = GetLatestUnlockedSceneNumber(configs);
            }

            setupFuture.SafeDispose();
            setupFuture = CenterCard(cardIndex, 0f).StartAndCatch();
        }

        public IEnumerator AwaitSetup()
        {
            return setupFuture == null ? Coroutines.Coroutines.Empty() : setupFuture.Await();
        }

        public void HideCards()
        {
            view.CardsContainer.SetActive(false);
        }

        /// <summary>
        /// Index 0 is the chapter's first scene.
        /// </summary>
        public SceneCardController GetSceneCardController(int index)
        {
            return sceneCards[index];
        }

        /// <summary>
        /// With true, the clues found since the browser was last seen count as seen from now on.
        /// </summary>
        public void SetCluesSeen(bool value)
        {
            if (value && CacheStateService.UnseenClues() > 0) {
                GameStateService.Save(CacheStateService.ClearUnseenClues);
            }
        }

        public IEnumerator CenterSceneCard(SceneConfig config)
        {
            return CenterCard(config.GetSceneNumber(), CenterDuration);
        }

        public IEnumerator CenterJournal()
        {
            return CenterCard(JournalCardIndex, CenterDuration);
        }

        /// <summary>
        /// The journal card and the cards in use leave towards the given side, one after another.
        /// </summary>
        public IEnumerator TransitionOut(int direction)
        {
            return Coroutines.Coroutines.StartAllAndAwait(ActiveCards()
                .Select((card, i) => card.TransitionOut(direction, i * CardTransitionStagger)));
        }

        public IEnumerator TransitionIn(int direction)
        {
            view.CardsContainer.SetActive(true);
            return Coroutines.Coroutines.StartAllAndAwait(ActiveCards()
                .Select((card, i) => card.TransitionIn(direction, i * CardTransitionStagger)));
        }

        public void UpdateSceneCardsDiscountState()
        {
            for (var i = 0; i < sceneCount; i++) {
                sceneCards[i].UpdateSceneCardDiscountState();
            }
        }

        private IEnumerable<SceneBrowserCardController> ActiveCards()
        {
            yield return journalCard;
            for (var i = 0; i < sceneCount; i++) {
                yield return sceneCards[i];
            }
        }

        private void OnSceneSelected(SceneConfig config, Button button)
        {
            onSelectScene?.Invoke(config, button);
        }

        /// <summary>
        /// The newest unlocked scene of the chapter, counted from 1; 1 when none is unlocked.
        /// </summary>
        private int GetLatestUnlockedSceneNumber(List<SceneConfig> configs)
        {
            var latest = configs.LastOrDefault(config => SceneStateService.HasUnlocked(config.SceneId));
            return latest == null ? 1 : latest.GetSceneNumber();
        }

        /// <summary>
        /// Scrolls so the card at the list position sits in the middle; the last position in use
        /// is the right end of the list.
        /// </summary>
        private IEnumerator CenterCard(int cardIndex, float duration)
        {
            centerTween.Kill();
            var lastIndex = Mathf.Max(1, sceneCount);
            var target = Mathf.Clamp01((float)cardIndex / lastIndex);
            if (duration <= 0f) {
                view.ScrollRect.horizontalNormalizedPosition = target;
                yield return null;
                yield break;
            }

            view.ScrollRect.StopMovement();
            centerTween = DOTween.To(() => view.ScrollRect.horizontalNormalizedPosition,
                                     x => view.ScrollRect.horizontalNormalizedPosition = x,
                                     target, duration).SetEase(Ease.OutCubic);
            yield return centerTween.WaitForCompletion();
        }
    }
}
