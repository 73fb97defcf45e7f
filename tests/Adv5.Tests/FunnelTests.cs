using System;
using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class FunnelTests : IDisposable
    {
        public FunnelTests()
        {
            SceneManager.sceneLoaded += FillSceneContent;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= FillSceneContent;
        }

        [Fact]
        public void ANewPlayerIsGuidedThroughTheFirstSceneOntoTheIsland()
        {
            Game.Boot();
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            Game.Await<FunnelCaptionsRoot>();
            var dialogue = Game.Await<DialogueUIRoot>();
            Game.Until(() => dialogue.gameObject.activeInHierarchy, 60f, "first caption");
            while (Game.Find<HiddenObjectRoot>() == null)
            {
                Game.Click(dialogue.ContinueButton);
            }

            var session = Game.Get<HiddenObjectSession>();
            var tapToStart = Game.Await<HiddenObjectTapToStartRoot>();
            // The funnel strips the results screen down (no close button) once the scene is ready.
            SceneHighscoreController highscore = null;
            Game.Until(() => (highscore = Game.Get<SceneLoader>().GetLoadedController(typeof(SceneHighscoreController)) as SceneHighscoreController) != null
                && tapToStart.gameObject.activeInHierarchy && !highscore.SceneRoot.CloseButton.gameObject.activeSelf, 60f, "tap to start");
            var results = highscore.SceneRoot;
            Assert.Equal(FunnelConstants.FirstSceneId, session.Scene.Id);
            Game.Click(tapToStart.StartButton);
            Assert.True(Game.Get<SceneScoring>().IsActive);

            // A tap gesture shows on an item to find, and hides once it is found.
            var gestures = Game.Await<FunnelSceneGesturesRoot>();
            Game.Until(() => gestures.Tap.gameObject.activeSelf, 5f, "tap gesture");
            Assert.Empty(session.ItemsWithChests);
            Tap(session.ActiveItems[0].transform.position);
            Game.Until(() => !gestures.Tap.gameObject.activeSelf, 5f, "gesture hidden");
            while (!session.FoundAllItems())
            {
                Game.Until(() => session.ActiveItems.Count > 0, 20f, "next item");
                Tap(session.ActiveItems[0].transform.position);
            }

            // The results play through; only the island button leads on.
            Game.Until(() => results.gameObject.activeInHierarchy, 10f, "results");
            for (int animationEvent = 5; animationEvent <= 40; animationEvent += 5)
            {
                results.HighscoreView.AnimationEventDispatcher.OnAnimationEvent(animationEvent);
                EngineLoop.Run(0.5f);
            }

            // The first star's reward box.
            Game.Click(Game.Await<RewardBoxPopupRoot>(10f).ClaimButton);
            results.HighscoreView.AnimationEventDispatcher.OnAnimationEvent(100);

            PressOverlay();
            Game.Await<IslandRoot>(120f);
            Assert.Equal(FunnelConstants.PlaceChairsOnIslandStep, Game.Get<TutorialStateService>().GetCurrentStep());
        }

        [Fact]
        public void TheFunnelResumesAtTheSavedChairsStepsAfterARestart()
        {
            // The browser's scene cards, where it shows the scene it unlocks.
            using var cards = new SceneInput();
            BootAtStep(FunnelConstants.PlaceChairsOnIslandStep);
            // The shop button, the chairs' shop card, the placement.
            PressOverlay();
            PressOverlay();
            PressOverlay();
            var dialogue = Game.Await<DialogueUIRoot>();
            Game.Until(() => dialogue.gameObject.activeInHierarchy, 30f, "dialogue");
            Assert.Equal(FunnelConstants.GardenChairsId, Game.Get<IsoItemStateService>().LastAddedIsoItem().Config.Id);
            Assert.Equal(FunnelConstants.FinishChairsOnIslandStep, Game.Get<TutorialStateService>().GetCurrentStep());
            Assert.Equal("Welcome to the island!", dialogue.LineText.text);
            Game.Click(dialogue.ContinueButton);
            Game.Click(dialogue.ContinueButton);
            Game.Until(() => !dialogue.gameObject.activeInHierarchy, 30f, "dialogue end");
            // The funnel keeps saving off and drops its delayed saves (known): forced here.
            Game.Get<IGameStateService>().ResumeSerialising();
            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");

            // Started again, the funnel goes straight to finishing the chairs' construction.
            Game.Boot(true);
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            Game.Await<IslandRoot>(120f);
            Assert.Equal(FunnelConstants.FinishChairsOnIslandStep, Game.Get<TutorialStateService>().GetCurrentStep());
            var chairs = Game.Get<IsoItemStateService>().LastAddedIsoItem();
            Assert.Equal(FunnelConstants.GardenChairsId, chairs.Config.Id);
            Assert.Equal(0, chairs.Level);
            PressOverlay();
            Game.Until(() => chairs.Level == 1, 10f, "chairs built");
            Assert.Null(Game.Find<ShopPopupRoot>());
            // The chairs' flowers reach the next scene: its unlock popup announces it.
            var unlock = Game.Await<SceneUnlockPopupRoot>(30f);
            Assert.Equal(Game.Get<LocalisationService>().GetSceneName("001-02"), unlock.SceneName.text);

            // Closed with a tap anywhere, the funnel points at the play button, which opens the
            // scene browser, and the funnel ends at the season unlock.
            PressOverlay();
            Game.Until(() => !unlock.gameObject.activeInHierarchy, 10f, "unlock popup closed");
            PressOverlay();
            var browser = Game.Await<SceneBrowserRoot>(30f);
            Game.Until(() => browser.gameObject.activeInHierarchy, 30f, "scene browser");
            Game.Until(() => !Game.Get<IBackButtonService>().IsLocked, 10f, "funnel end");
            Assert.Equal(FunnelConstants.UnlockSeasonStep, Game.Get<TutorialStateService>().GetCurrentStep());
            Game.Until(() => Game.Get<SceneStateService>().HasUnlocked("001-02"), 30f, "001-02 unlocked");
        }

        [Fact]
        public void APlayerSavedAtTheSeasonUnlockStepStartsOnTheIslandOutsideTheFunnel()
        {
            BootAtStep(FunnelConstants.UnlockSeasonStep);
            Game.AwaitIsland();

            Assert.False(Game.Get<IBackButtonService>().IsLocked);
            Assert.Null(Game.Get<SceneLoader>().GetLoadedController(typeof(FunnelTouchOverlayController)));
            Assert.Equal(FunnelConstants.UnlockSeasonStep, Game.Get<TutorialStateService>().GetCurrentStep());
        }

        /// <summary>
        /// The scene content the game's code needs from the level art of the scenes it loads.
        /// </summary>
        private static void FillSceneContent(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == FunnelConstants.FirstSceneId)
            {
                // The level: ten items to find.
                var level = new GameObject(AssetBundleConstants.SceneRootName);
                for (int i = 0; i < 10; i++)
                {
                    var go = new GameObject("item_" + i);
                    go.transform.SetParent(level.transform);
                    go.transform.position = new Vector3(100f + i * 150f, 200f, 0f);
                    var item = go.AddComponent<HiddenObjectSceneItem>();
                    item.Difficulty = 1;
                    item.Item = item.Origin = go;
                    item.Cover = new GameObject("cover");
                    item.Cast = new GameObject("cast");
                    go.AddComponent<SpriteRenderer>();
                    item.Collider = go.AddComponent<BoxCollider2D>();
                    ((BoxCollider2D) item.Collider).size = new Vector2(50f, 50f);
                }
            }

            foreach (var root in scene.GetRootGameObjects())
            {
                foreach (var scrollRect in root.GetComponentsInChildren<ScrollRect>(true).Where(scrollRect => scrollRect.content == null))
                {
                    scrollRect.content = Blank<RectTransform>(scrollRect.transform);
                }

                var constructions = root.GetComponents<IslandConstructionRoot>().FirstOrDefault();
                if (constructions != null)
                {
                    constructions.InitialConstructionPrefabs = Blanks<IsoItemConstructionView>(root, 3).Select(view => view.gameObject).ToList();
                    constructions.UpgradeConstructionPrefabs = Blanks<IsoItemConstructionView>(root, 3).Select(view => view.gameObject).ToList();
                    constructions.LandmarkConstructionPrefabs = Blanks<IsoItemConstructionView>(root, 1).Select(view => view.gameObject).ToList();
                }

                var ui = root.GetComponents<HiddenObjectUIRoot>().FirstOrDefault();
                if (ui != null)
                {
                    ui.ItemNames = Blanks<ItemNameView>(root, SceneConstants.MaxActiveObjects);
                    ui.CollectedItemTextPrototype.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                }

                foreach (var highscore in root.GetComponentsInChildren<HighscoreView>(true).Where(view => view.StarBar.Length == 0))
                {
                    highscore.StarBar = Blanks<StarView>(root, SceneConstants.MaxStarsPerScene);
                }

                // GetComponents: a placeholder's GetComponent would add what it is asked for.
                var bubbles = root.GetComponents<FunnelSpeechBubbleRoot>().FirstOrDefault();
                if (bubbles != null && bubbles.SpeechBubbles.Length == 0)
                {
                    bubbles.SpeechBubbles = Blanks<SpeechBubbleView>(root, 3);
                    bubbles.Backgrounds = Blanks<CanvasGroup>(root, 2);
                }
            }
        }

        private class Slot<T>
        {
            public T Value = default(T);
        }

        /// <summary>
        /// A new object of the scene's kind under the parent: it answers GetComponent with a blank
        /// component and has its own serialized fields filled.
        /// </summary>
        private static T Blank<T>(Transform parent) where T : Component
        {
            var slot = new Slot<T>();
            SceneManager.FillFields(slot, parent, new System.Collections.Generic.HashSet<Type>());
            return slot.Value;
        }

        private static T[] Blanks<T>(GameObject root, int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => Blank<T>(root.transform)).ToArray();
        }

        /// <summary>
        /// A tap on the hidden-object scene at the screen position, through the scene's touch handling.
        /// </summary>
        private static void Tap(Vector3 screenPosition)
        {
            var receiver = Game.Find<HiddenObjectSceneRoot>().Collider.GetComponent<TouchInteractionReceiver>();
            receiver.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = screenPosition });
            EngineLoop.Step();
        }

        /// <summary>
        /// Taps the funnel's touch overlay on its tap area, once the overlay shows one.
        /// </summary>
        private static void PressOverlay()
        {
            var pool = PathologicalGames.PoolManager.Pools["TouchOverlay"].transform;
            Func<Button[]> areas = () => Enumerable.Range(0, pool.childCount).Select(pool.GetChild)
                .Where(child => child.gameObject.activeSelf).Select(child => child.GetComponent<Button>()).ToArray();
            Game.Until(() => areas().Length > 0, 60f, "tap area");
            Game.Click(areas()[0]);
        }

        /// <summary>
        /// A new player whose game was saved at the given funnel step, started again.
        /// </summary>
        private static void BootAtStep(string step)
        {
            Game.Boot();
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            Game.Await<FunnelCaptionsRoot>();
            var gameState = Game.Get<IGameStateService>();
            gameState.ResumeSerialising();
            gameState.Save(() => Game.Get<TutorialStateService>().UpdateStep(step));
            var saved = gameState.ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");
            Game.Boot(true);
            Game.Click(Game.Await<LoginRoot>().PlayButton);
        }
    }
}
