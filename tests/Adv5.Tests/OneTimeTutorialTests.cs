/*
 * Checks that the scene browser's clue walkthrough, the photobook tutorial and the pinch-to-zoom
 * hint each show only the first time, and that the settings debug panel's autoplay, season switch
 * and test-scene buttons work. Each test boots a returning player, sets up state inside
 * IGameStateService.Save, then drives the UI by clicks, directly invoked pointer handlers and
 * polling with Game.Until. While it is in use, TutorialInput gives tutorial roots, scene cards and
 * character panels the bubbles, clue views and images they lack. The private helpers open the
 * scene browser, the photobook and the debug panel, and wait until each can be used.
 */
using System;
using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Settings;
using Alsanor.Adv5.Testing;
using Alsanor.Adv5.Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    public class OneTimeTutorialTests
    {
        [Fact]
        public void TheClueWalkthroughShowsOnceForTheFirstFoundClue()
        {
            // The using blocks unhook both input helpers when the test ends, also when an assert
            // fails.
            using (new SceneInput())
            using (new TutorialInput())
            {
                Game.BootReturningPlayer();
                var scenes = Game.Get<SceneStateService>();
                Game.Get<IGameStateService>().Save(() =>
                {
                    scenes.Unlock(FunnelConstants.SecondSceneId);
                    scenes.FinishHiddenObjectScene(scenes.GetScene(FunnelConstants.SecondSceneId), 0, true);
                });
                // The browser is not awaited as shown, because the walkthrough plays over it
                // before its list is enabled.
                var browser = OpenSceneBrowser(false);
                var tutorial = Game.Await<FunnelSceneBrowserRoot>(10f);
                // Three bubbles, one tap each: the first clue, the second clue, the stars.
                for (int i = 0; i < 3; i++)
                {
                    var bubbles = tutorial.Speechbubbles;
                    // Waits until exactly bubble i is active: for i = 1 the active flags must be
                    // [false, true, false].
                    Game.Until(() => bubbles.Select(b => b.gameObject.activeSelf).SequenceEqual(bubbles.Select((b, n) => n == i)), 10f, "bubble " + i);
                    EngineLoop.Run(1f);
                    // The tap is made by invoking the listener's onClick with a PointerEventData
                    // for the current EventSystem.
                    tutorial.FullscreenClickListener.onClick.Invoke(new PointerEventData(EventSystem.current));
                }

                Game.Until(() => browser.ScrollRect.enabled, 30f, "scene browser shown");
                Assert.False(tutorial.gameObject.activeSelf);
                // After the walkthrough, the cache state reports no unseen clues.
                Assert.Equal(0, Game.Get<CacheStateService>().UnseenClues());

                Game.Click(browser.CloseButton);
                EngineLoop.Run(2f);
                // On the second opening the browser is awaited as shown, and the tutorial must
                // stay inactive.
                OpenSceneBrowser(true);
                Assert.False(tutorial.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ThePhotobookTutorialShowsAtTheFirstOpeningOnly()
        {
            using (new TutorialInput())
            {
                Game.BootReturningPlayer();
                var state = Game.Get<TutorialStateService>();
                Assert.False(state.HasSeenPhotobookTutorial());
                var photobook = OpenPhotobook();
                var tutorial = Game.Await<PhotobookTutorialRoot>(10f);
                Game.Until(() => tutorial.BubbleText.text == Game.Get<LocalisationService>().GetText("popup.photobook.tutorial_1"), 10f, "first bubble");
                // Two taps, with a frame stepped between them, move from the first bubble to the
                // end of the tutorial.
                tutorial.PointerListener.onClick.Invoke(new PointerEventData(EventSystem.current));
                EngineLoop.Step();
                tutorial.PointerListener.onClick.Invoke(new PointerEventData(EventSystem.current));
                Game.Until(() => !tutorial.gameObject.activeSelf, 10f, "tutorial end");
                Game.Until(() => photobook.DetailPage.ButtonContainer.interactable, 10f, "detail page buttons");
                Assert.True(state.HasSeenPhotobookTutorial());

                Game.Click(photobook.CloseButton);
                // The photobook root is polled until Game.Find returns null, so the second opening
                // starts from a closed photobook.
                Game.Until(() => Game.Find<PhotobookRoot>() == null, 10f, "photobook closed");
                OpenPhotobook();
                EngineLoop.Run(3f);
                // Three seconds after the second opening, no tutorial root exists at all.
                Assert.Null(Game.Find<PhotobookTutorialRoot>());
            }
        }

        [Fact]
        public void PinchToZoomShowsOnceAtTheStartOfTheFourthSceneWithAClue()
        {
            const string PinchScene = HiddenObjectTutorialConstants.PinchToZoomTutorialScene;
            using (new SceneInput(PinchScene))
            {
                Game.BootReturningPlayer();
                var scenes = Game.Get<SceneStateService>();
                Game.Get<IGameStateService>().Save(() =>
                {
                    foreach (var id in new[] { "001-02", "001-03", PinchScene })
                    {
                        scenes.Unlock(id);
                    }

                    // The pinch scene is unlocked along with the two before it and given one clue,
                    // as the test name requires.
                    scenes.GetScene(PinchScene).Clues = 1;
                });
                var browser = OpenSceneBrowser(true);
                // Index 3 is the fourth scene card in the browser.
                Game.Click(browser.Cards.SceneCards[3].Button);
                Game.Until(() => TapToStartShown(), 60f, "tap to start");
                Game.Click(Game.Find<HiddenObjectTapToStartRoot>().StartButton);

                // Seen once it has faded in; it stays until the player touches the screen.
                var tutorial = Game.Get<TutorialStateService>();
                // The seen flag is polled first. The Pinch object is then checked to be active and
                // fully faded in after 2 more seconds.
                Game.Until(() => tutorial.HasSeenPinchToZoomTutorial(), 10f, "pinch to zoom shown");
                var gestures = Game.Find<FunnelSceneGesturesRoot>();
                EngineLoop.Run(2f);
                Assert.True(gestures.Pinch.gameObject.activeSelf);
                Assert.Equal(1f, gestures.Pinch.alpha);
                // A single touch is simulated by setting Input.touchCount, and it is reset in
                // finally so later code sees no touches.
                Input.touchCount = 1;
                try
                {
                    Game.Until(() => !gestures.Pinch.gameObject.activeSelf, 10f, "pinch hidden");
                }
                finally
                {
                    Input.touchCount = 0;
                }

                var again = Game.Get<InjectionFactory>().Create<TryStartPinchToZoomTutorialCommand>().Execute();
                // Execute returns an enumerator, and MoveNext returning false means the command
                // ends at once without yielding.
                Assert.False(again.MoveNext());
                EngineLoop.Run(2f);
                Assert.False(gestures.Pinch.gameObject.activeSelf);
            }
        }

        [Fact]
        public void DebugPanelSimulatesOneSceneAndASessionUntilTheEnergyIsSpent()
        {
            Game.BootReturningPlayer();
            var debug = OpenDebugPanel();
            // The panel's autoplay settings as the scene gives them.
            debug.AutoPlaySettings.ScoreEstimatesPerStar = new[] { 262400, 340800, 436800, 478400, 539200, 539200 };
            var scene = Game.Get<SceneStateService>().GetScene("001-01");
            var energy = Game.Get<EnergyStateService>();
            int coins = Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins);
            int full = energy.EnergyState.CurrentEnergy;

            Game.Click(debug.HOGameplayAutoplayButton);
            // One simulated run gives the scene the score for the first star estimate, some stars
            // and more coins.
            Assert.Equal(debug.AutoPlaySettings.ScoreEstimatesPerStar[0], scene.Highscore);
            Assert.True(scene.Stars > 0);
            Assert.True(Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins) > coins);
            // No energy spent (the chests may give some).
            Assert.True(energy.EnergyState.CurrentEnergy >= full);
            // The button's counter reads 1 after one simulated scene.
            Assert.Equal("Simulate HO Gameplay (1)", debug.HOGameplayAutoplayButtonText.text);

            Game.Click(debug.SessionAutoplayButton);
            Assert.False(energy.HasEnoughEnergyToPlayScene());
            // At least one play per scene's energy of the full bar, more where a chest refilled it.
            int played = int.Parse(debug.HOGameplayAutoplayButtonText.text.Split('(', ')')[1]) - 1;
            // The plays must be at least the full bar divided by the energy per scene, rounded
            // down by integer division.
            Assert.True(played >= full / energy.GetEnergyPerScene());
        }

        [Fact]
        public void DebugPanelSwitchesTheSeasonAfterTheConfirmAndReloads()
        {
            Game.BootReturningPlayer();
            var debug = OpenDebugPanel();
            var seasons = Game.Get<SeasonalConfigService>().Configs.Select(config => config.Id).ToList();
            string current = Game.Get<SeasonalStateService>().SeasonalState.Id;
            // other is the index of the first season that is not the current one.
            int other = seasons.FindIndex(id => id != current);

            // Cancelled, the dropdown goes back and nothing changes.
            debug.SeasonalDropdown.value = other;
            Assert.True(debug.ConfirmPopupRoot.gameObject.activeSelf);
            Game.Click(debug.ConfirmPopupRoot.CancelButton);
            // If the current id is not in the list, IndexOf gives -1, and the dropdown is then
            // expected at 0.
            Assert.Equal(Math.Max(0, seasons.IndexOf(current)), debug.SeasonalDropdown.value);
            Assert.Equal(current, Game.Get<SeasonalStateService>().SeasonalState.Id);

            var island = Game.Find<IslandRoot>();
            debug.SeasonalDropdown.value = other;
            Game.Click(debug.ConfirmPopupRoot.ConfirmButton);
            // Unity's == reports a destroyed object as null, so this waits until the reload has
            // destroyed the captured island root.
            Game.Until(() => island == null, 30f, "hard reload");
            Game.Click(Game.Await<LoginRoot>().PlayButton);
            Game.Await<IslandRoot>(120f);
            Assert.Equal(seasons[other], Game.Get<SeasonalStateService>().SeasonalState.Id);
            // After the switch and the reload, the new season's state has no collected items.
            Assert.Empty(Game.Get<SeasonalStateService>().SeasonalState.CollectedIsoItems);
        }

        [Fact]
        public void DebugPanelOpensTheTestScenes()
        {
            Game.BootReturningPlayer();
            var debug = OpenDebugPanel();
            // Each button must load its test scene, and each root is awaited for up to 10 seconds.
            Game.Click(debug.FontTestButton);
            Game.Await<FontTestRoot>(10f);
            Game.Click(debug.LocalisationTestButton);
            Game.Await<LocalisationTestRoot>(10f);
            Game.Click(debug.MaterialRewardsTestButton);
            Game.Await<MaterialRewardsTestRoot>(10f);
        }

        /// <summary>
        /// The scene content of the tutorial overlays and cards: the browser tutorial's three bubbles,
        /// the cards' two clue views, the photobook's character images.
        /// </summary>
        private sealed class TutorialInput : IDisposable
        {
            public TutorialInput()
            {
                // The handler is a static method, so Dispose removes the same delegate the
                // constructor added.
                SceneManager.sceneLoaded += OnSceneLoaded;
            }

            public void Dispose()
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }

            private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
            {
                // Runs on every scene load over all loaded objects. The filter skips roots whose
                // list is already filled, so a later load does not replace it.
                foreach (var root in Object.FindObjectsOfType<FunnelSceneBrowserRoot>().Where(r => r.Speechbubbles.Count == 0))
                {
                    // Three bubbles, one for each step that
                    // TheClueWalkthroughShowsOnceForTheFirstFoundClue taps through.
                    root.Speechbubbles = SceneInput.Blanks<FunnelSceneBrowserPanel>(3, root.transform).ToList();
                }

                foreach (var card in Object.FindObjectsOfType<HOSceneCard>().Where(c => c.ClueViews.Length == 0))
                {
                    // The cards lie on the browser's canvas.
                    card.gameObject.AddComponent<Canvas>();
                    // Two clue views for each card.
                    card.ClueViews = SceneInput.Blanks<SceneBrowserClueView>(2, card.transform);
                }

                foreach (var panel in Object.FindObjectsOfType<CharacterPanelView>().Where(p => p.CharacterImages.Length == 0))
                {
                    // Four character images for each panel.
                    panel.CharacterImages = SceneInput.Blanks<CharacterImageView>(4, panel.transform);
                }
            }
        }

        private static bool TapToStartShown()
        {
            var tapToStart = Game.Find<HiddenObjectTapToStartRoot>();
            // The tap-to-start root must be active, the session must have active items and the
            // loading canvas must be off. If ActiveItems is null, ?. makes the count null and the
            // > 0 test false.
            return tapToStart != null && tapToStart.gameObject.activeInHierarchy
                && Game.Get<HiddenObjectSession>().ActiveItems?.Count > 0
                && !Game.Get<Alsanor.Adv5.Loading.LoadingController>().SceneRoot.Canvas.enabled;
        }

        private static SceneBrowserRoot OpenSceneBrowser(bool awaitShown)
        {
            Game.Click(Game.Get<IslandUIController>().SceneRoot.PlayButton.Button);
            var browser = Game.Get<SceneBrowserController>().SceneRoot;
            // Waits first for the list to be disabled while the browser opens, so that the later
            // wait for enabled cannot pass on the state from before the click.
            Game.Until(() => !browser.ScrollRect.enabled, 10f, "scene browser opening");
            if (awaitShown)
            {
                Game.Until(() => browser.ScrollRect.enabled, 30f, "scene browser shown");
            }

            return browser;
        }

        private static PhotobookRoot OpenPhotobook()
        {
            // The photobook is opened by running its command with the play button's RectTransform
            // rather than through a button click.
            Game.Get<InjectionFactory>().Create<OpenPhotobookCommand>(Game.Get<IslandUIController>().SceneRoot.PlayButton.Button.GetComponent<RectTransform>()).Execute();
            var photobook = Game.Await<PhotobookRoot>(10f);
            Game.Until(() => photobook.gameObject.activeInHierarchy, 10f, "photobook");
            return photobook;
        }

        private static SettingsDebugRoot OpenDebugPanel()
        {
            // The settings popup is loaded additively with a null Init argument. The test waits
            // for the basic panel and one more second before switching to the debug tab.
            Game.Get<PopupLoader>().Load<SettingsRoot, SettingsController>(LoadSceneMode.Additive, true,
                controller => controller.Init(null));
            var root = Game.Await<SettingsRoot>();
            Game.Until(() => root.BasicPanel.gameObject.activeInHierarchy, 10f, "settings");
            EngineLoop.Run(1f);
            Game.Click(root.DebugTabButton);
            Assert.True(root.DebugPanel.gameObject.activeInHierarchy);
            return root.DebugPanel;
        }
    }
}
