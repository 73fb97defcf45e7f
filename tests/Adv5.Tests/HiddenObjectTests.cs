/*
 * Each test boots a returning player through Game, reaches the island's scene browser and drives
 * the game frame by frame, checking the services that the game's injector hands out. Taps go
 * straight into the scene collider's TouchInteractionReceiver, and buttons are pressed through
 * Game.Click; each is followed by one engine step. Waits use Game.Until with a budget in game
 * seconds and throw TimeoutException when the budget runs out. StartScene chains the boot, the
 * browser, the first card and the tap-to-start button, so round tests begin with scoring active.
 * Every test runs inside a SceneInput scope that is disposed when it ends, even when an assertion
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using Alsanor.Adv5.VideoAds;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    public class HiddenObjectTests
    {
        /// <summary>
        /// The scene that the first card of chapter 1 is expected to start, checked against the
        /// session once the round is prepared.
        /// </summary>
        private const string SceneId = "001-01";

        [Fact]
        public void SceneBrowserPagesChaptersAndPlaysAPickedSceneForItsEnergy()
        {
            // The using block disposes the SceneInput when the test leaves it, whether the test
            // passes or fails.
            using (new SceneInput())
            {
                Game.BootReturningPlayer();
                var energy = Game.Get<EnergyStateService>();
                // Read before the browser opens, so the later difference covers only what starting
                // the scene takes.
                int before = energy.EnergyState.CurrentEnergy;
                var browser = OpenSceneBrowser();

                // Chapter 1 is the latest: paging on shows what travel to chapter 2 needs, back
                // shows chapter 1's cards again.
                Game.Click(browser.ChapterSelectionView.NextButton);
                // Waiting for an interactable root canvas group as well as the travel view means
                // the page change has finished before the next click.
                Game.Until(() => browser.TravelView.gameObject.activeInHierarchy && browser.RootCanvasGroup.interactable, 10f, "travel screen");
                // Chapter 1 is not mastered here, so the travel screen only shows what is needed;
                // compare the mastered-chapter test, where this button is active.
                Assert.False(browser.TravelView.TravelNowButton.gameObject.activeSelf);
                Game.Click(browser.ChapterSelectionView.PreviousButton);
                Game.Until(() => !browser.TravelView.gameObject.activeInHierarchy && browser.RootCanvasGroup.interactable, 10f, "chapter 1 cards");

                // The first card of chapter 1 is scene 001-01, which the session check below
                // relies on.
                Game.Click(browser.Cards.SceneCards[0].Button);
                Game.Until(() => TapToStartShown(), 60f, "tap to start");

                // Energy is charged once, when the picked scene loads: the reading must be the
                // value from before the browser opened minus exactly one GetEnergyPerScene.
                Assert.Equal(before - energy.GetEnergyPerScene(), energy.EnergyState.CurrentEnergy);
                Assert.Equal(SceneId, Game.Get<HiddenObjectSession>().Scene.Id);
            }
        }

        [Fact]
        public void TooLittleEnergyLoadsNoSceneAndSpendsNothing()
        {
            using (new SceneInput())
            {
                // Drained below the cost of one scene; each ConsumeEnergyForScene runs inside Save
                // so that the change is stored like any other game change.
                Game.BootReturningPlayer();
                var energy = Game.Get<EnergyStateService>();
                // Played out: the refill timer runs from the first scene.
                while (energy.HasEnoughEnergyToPlayScene())
                {
                    Game.Get<IGameStateService>().Save(energy.ConsumeEnergyForScene);
                }

                // What remains can be above zero but below one scene's cost, because the loop
                // stops as soon as HasEnoughEnergyToPlayScene is false.
                int left = energy.EnergyState.CurrentEnergy;
                var browser = OpenSceneBrowser();

                Game.Click(browser.Cards.SceneCards[0].Button);
                // Five game seconds let the game react to the card; none of energy, tap-to-start
                // or the browser may change in that time.
                EngineLoop.Run(5f);

                Assert.Equal(left, energy.EnergyState.CurrentEnergy);
                Assert.False(TapToStartShown());
                Assert.True(browser.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void MasteredChapterWithTheFlowersOpensOnTheTravelScreenAndTravelUnlocksTheNextChapter()
        {
            using (new SceneInput())
            {
                Game.BootReturningPlayer();
                var scenes = Game.Get<SceneStateService>();
                // 001-06 is unlocked and finished, closing chapter 1, and the flower maximum is
                // raised to 100, so the browser should open on the travel screen with travel
                // allowed.
                Game.Get<IGameStateService>().Save(() =>
                {
                    scenes.Unlock("001-06");
                    scenes.FinishAdventureScene("001-06");
                    Game.Get<FlowerStateService>().UpdateMaxFlowers(100);
                });
                var browser = OpenSceneBrowser();
                Assert.True(browser.TravelView.gameObject.activeInHierarchy);
                Assert.True(browser.TravelView.TravelNowButton.gameObject.activeSelf);

                Game.Click(browser.TravelView.TravelNowButton);
                // The root canvas group takes input again once the travel sequence has run.
                Game.Until(() => browser.RootCanvasGroup.interactable, 10f, "travelled");

                Assert.True(scenes.HasUnlocked("002-01"));
                // Travel both unlocks the first scene of chapter 2 and makes chapter 2 the latest.
                Assert.Equal(2, scenes.GetLatestChapterNumber());
            }
        }

        [Fact]
        public void PlayingASceneScoresFindsCountsMissesHintsAndSavesTheRewardsAtTheEnd()
        {
            using (new SceneInput())
            {
                StartScene();
                var session = Game.Get<HiddenObjectSession>();
                var scoring = Game.Get<SceneScoring>();
                var scene = session.Scene;
                // Coins and star boxes are read before the round so that the rewards saved at its
                // end can be measured against them.
                int coins = Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins);
                int boxes = Game.Get<StarBoxStateService>().GetAmount(BoxType.StarBox);

                // At no stars the filter picks the ten difficulty-1 items; the others and the
                // blocker (from two stars on) stay hidden; chests come on the items.
                Assert.Equal(SceneInput.EasyItems, session.AllItems.Count());
                // Only the HiddenObjectSceneItem entries are checked for difficulty; other kinds
                // of item in AllItems are skipped by OfType.
                Assert.All(session.AllItems.OfType<HiddenObjectSceneItem>(), item => Assert.Equal(1, item.Difficulty));
                Assert.All(new[] { "hard_0", "trivial", "blocker" }, name => Assert.False(LevelObject(name).activeInHierarchy));
                Assert.Equal(SceneChestPicker.ChestsPerScene, session.ItemsWithChests.Count);
                // Only up to MaxActiveObjects items are asked for at a time; the rest come later
                // as items are found.
                Assert.Equal(SceneConstants.MaxActiveObjects, session.ActiveItems.Count);

                int accuracy = scoring.GetAccuracyBonus();
                // A tap at this position hits no item, so it counts as a miss: the accuracy bonus
                // drops and NoMissedTouch turns false.
                Tap(new Vector2(1900f, 1400f));
                Assert.True(scoring.GetAccuracyBonus() < accuracy);
                Assert.False(session.NoMissedTouch);

                var hintEffect = Game.Get<HiddenObjectSceneController>().SceneRoot.HintEffect;
                // One hint moves the hint effect onto one of the active items and raises
                // TotalHintsUsed from 0 to 1.
                Game.Click(Game.Get<HiddenObjectUIController>().SceneRoot.HintButton.Button);
                Assert.True(hintEffect.activeSelf);
                Assert.Contains(session.ActiveItems, item => item.transform.position == hintEffect.transform.position);
                Assert.Equal(1, scoring.TotalHintsUsed);

                // Clues are skipped so the tap scores as a plain find.
                var first = session.ActiveItems.First(item => !item.IsClue());
                // The multiplier is read before the tap; the find must add 150 times it to the
                // base score, so 300 at a multiplier of 2.
                int multiplier = Game.Get<BonusBarViewController>().CurrentMultiplier;
                Tap(first.transform.position);
                Assert.Equal(150 * multiplier, scoring.BaseScore);
                Assert.Equal(1, session.ItemsFound);

                // FindAllItems taps items until the session reports all of them found, which ends
                // the round and saves its rewards.
                FindAllItems(session);

                Assert.True(session.FinishedScene);
                Assert.True(scene.Stars > 0);
                // Only a lower bound is checked: the player must have at least the old coins plus
                // the scoring's TotalCoins.
                Assert.True(Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins) >= coins + scoring.TotalCoins().Amount);
                // Finishing the scene adds exactly one star box.
                Assert.Equal(boxes + 1, Game.Get<StarBoxStateService>().GetAmount(BoxType.StarBox));
            }
        }

        [Fact]
        public void ResultsTallyTheScoreFillTheStarBarAndANewStarShowsTheRewardBox()
        {
            using (new SceneInput())
            {
                StartScene();
                var session = Game.Get<HiddenObjectSession>();
                var scoring = Game.Get<SceneScoring>();
                FindAllItems(session);
                var results = Game.Get<SceneHighscoreController>().SceneRoot;
                // The results screen shows once the round has ended; the tally is then driven by
                // hand.
                Game.Until(() => results.gameObject.activeInHierarchy, 10f, "results screen");
                var view = results.HighscoreView;

                // The animator's events move the tally on: base score, accuracy, time and hint
                // bonus each appear and are added to the centre score.
                foreach (int animationEvent in new[] { 5, 10, 15, 20, 25, 30, 35, 40 })
                {
                    view.AnimationEventDispatcher.OnAnimationEvent(animationEvent);
                    EngineLoop.Run(0.5f);
                }

                RewardBoxPopupController rewardBox = null;
                // The popup's controller is looked up on every poll; the cast gives null until the
                // popup's scene has loaded, so the wait keeps going.
                Game.Until(() => (rewardBox = Game.Get<SceneLoader>().GetLoadedController(typeof(RewardBoxPopupController)) as RewardBoxPopupController) != null
                    && rewardBox.SceneRoot.gameObject.activeInHierarchy, 10f, "reward box popup");
                Assert.Equal(scoring.GetTotalScore().ToString(), view.ScoreTally.ScoreText.text);
                var progress = session.Scene.GetStarsProgress();
                // The fill is compared to two decimal places against the first star's progress
                // that the scene computes.
                Assert.Equal(progress[0], view.StarBar[0].BoostFill.fillAmount, 2);

                Game.Click(rewardBox.SceneRoot.ClaimButton);
                // Sent by hand like the tally's events, after the reward is claimed.
                view.AnimationEventDispatcher.OnAnimationEvent(100);
                // Each poll asks AwaitHighscoreSequence for a fresh sequence and steps it once;
                // the wait ends when a first MoveNext already returns false.
                Game.Until(() => Game.Get<SceneHighscoreController>().AwaitHighscoreSequence().MoveNext() == false, 20f, "results played");
            }
        }

        [Fact]
        public void WatchingTheDiscountVideoDiscountsTheScenesAndTheDiscountFunnelRunsOnce()
        {
            using (new SceneInput())
            {
                Game.BootReturningPlayer();
                var scenes = Game.Get<SceneStateService>();
                var tutorial = Game.Get<TutorialStateService>();
                var energy = Game.Get<EnergyStateService>();
                // The discount is offered from the scene of the ad threshold (001-05) on.
                Game.Get<IGameStateService>().Save(() =>
                {
                    // Unlocking up to 001-05 reaches the scene of the ad threshold, where the
                    // discount is offered.
                    foreach (var id in new[] { "001-02", "001-03", "001-04", "001-05" })
                    {
                        scenes.Unlock(id);
                    }
                });
                // What the start runs at a session's start.
                Game.Get<InjectionFactory>().Create<Features.SceneBrowser.EnergyDiscountFunnelFlagNewSessionCommand>().Execute();
                Assert.Equal(FunnelEnergyDiscountState.NewSession, tutorial.GetEnergyDiscountState());
                // The undiscounted cost, taken before any discount, for the comparison after the
                // ad.
                int fullCost = energy.GetEnergyPerScene();
                var browser = OpenSceneBrowser();
                Game.Until(() => browser.EnergyDiscountButtonContainer.activeSelf, 10f, "discount button");

                // The funnel points at the button; its tap opens the popup.
                FunnelTouchOverlayController overlay = null;
                // The overlay's controller is polled the same way as other popups: null until it
                // has loaded.
                Game.Until(() => (overlay = Game.Get<SceneLoader>().GetLoadedController(typeof(FunnelTouchOverlayController)) as FunnelTouchOverlayController) != null
                    && overlay.SceneRoot.gameObject.activeInHierarchy, 10f, "discount funnel");
                var template = overlay.SceneRoot.ButtonTemplate;
                // The overlay clones its button template: the one button whose name starts with
                // the template's name and which is not the template itself is the copy to tap;
                // Single throws if there are none or several.
                Game.Click(Object.FindObjectsOfType<Button>().Single(b => b.name.StartsWith(template.name) && b.transform != template));

                EnergyDiscountPopupController popup = null;
                Game.Until(() => (popup = Game.Get<SceneLoader>().GetLoadedController(typeof(EnergyDiscountPopupController)) as EnergyDiscountPopupController) != null
                    && popup.SceneRoot.gameObject.activeInHierarchy, 10f, "discount popup");
                // Opening the popup marks the funnel as seen, so the funnel does not run again.
                Game.Until(() => tutorial.GetEnergyDiscountState() == FunnelEnergyDiscountState.HasSeenTutorial, 10f, "funnel seen");
                Game.Click(popup.SceneRoot.WatchButton);
                Game.Until(() => energy.AreScenesDiscounted(), 30f, "scenes discounted");

                Assert.True(energy.GetEnergyPerScene() < fullCost);
                EngineLoop.Run(2f);
                // Two seconds after the discount the button is gone while the discount lasts.
                Assert.False(browser.EnergyDiscountButtonContainer.activeSelf);

                // Once it has run out it is offered again while the day's cap (2) allows: the
                // reopened browser requests the ad and shows the button, which opens the popup.
                var clock = Game.Get<IScheduler>();
                // Setting the scheduler to one minute after the discount's SceneDiscount time
                // makes the discount run out.
                clock.Init(energy.EnergyState.SceneDiscount.AddMinutes(1));
                browser = ReopenSceneBrowser(browser);
                Game.Until(() => browser.EnergyDiscountButtonContainer.activeSelf, 10f, "discount offered again");
                Game.Click(browser.EnergyDiscountButton);
                Game.Until(() => popup.SceneRoot.gameObject.activeInHierarchy, 10f, "discount popup again");
                // Opened a second time, its button plays one ad.
                int ads = 0;
                // Counts log lines that contain "Video ad result" as a way of counting played ads.
                Application.LogCallback count = (message, trace, type) => ads += message.Contains("Video ad result") ? 1 : 0;
                Application.logMessageReceived += count;
                Game.Click(popup.SceneRoot.WatchButton);
                Game.Until(() => energy.AreScenesDiscounted(), 30f, "scenes discounted again");
                EngineLoop.Run(5f);
                // Removed before the assertions so later log lines do not change the count.
                Application.logMessageReceived -= count;
                Assert.Equal(1, ads);
                // Two discounts granted today reach the daily cap of 2.
                Assert.Equal(2, energy.EnergyState.DiscountAmount);

                clock.Init(energy.EnergyState.SceneDiscount.AddMinutes(1));
                browser = ReopenSceneBrowser(browser);
                // With the cap reached, the reopened browser must not show the button even after
                // five seconds.
                EngineLoop.Run(5f);
                Assert.False(browser.EnergyDiscountButtonContainer.activeSelf);
            }
        }

        [Fact]
        public void PreloadRequestsTheDiscountAdAndWatchingItThroughTheAdScreenGrantsTheDiscount()
        {
            using (new SceneInput())
            {
                Game.BootReturningPlayer();
                var scenes = Game.Get<SceneStateService>();
                var ads = Game.Get<IVideoAdsService>();
                var energy = Game.Get<EnergyStateService>();
                var factory = Game.Get<InjectionFactory>();
                Game.Get<IGameStateService>().Save(() =>
                {
                    foreach (var id in new[] { "001-02", "001-03", "001-04", "001-05" })
                    {
                        scenes.Unlock(id);
                    }
                });

                // Preloading requests the ads; the wait below polls until the discount unit
                // reports an ad as available.
                factory.Create<PreloadVideoAdsCommand>().Execute();
                Game.Until(() => ads.IsAdAvailable(VideoAdsConstants.EnergyDiscountAdUnitId), 10f, "discount ad loaded");

                // The discount's own WatchVideoAdCommand (internal to the game).
                var watch = (WatchVideoAdCommand) factory.Create(typeof(WatchVideoAdCommand).Assembly.GetType("Alsanor.Adv5.SceneBrowser.WatchEnergyDiscountVideoAdCommand"), "1");
                // StartAndCatch keeps a failure in watched.Error instead of throwing it, so the
                // test asserts that it is null.
                var watched = watch.Execute().StartAndCatch();
                Game.Until(() => watched.IsCompleted, 30f, "ad watched");

                Assert.Null(watched.Error);
                Assert.True(energy.AreScenesDiscounted());
            }
        }

        [Fact]
        public void SevenMissesInFiveSecondsLoadTheWaitingScreen()
        {
            using (new SceneInput())
            {
                StartScene();

                // Six misses in six consecutive frames, well inside five game seconds, are not
                // enough yet.
                for (int i = 0; i < 6; i++)
                {
                    Tap(new Vector2(1900f, 1400f));
                }

                Assert.Null(Game.Find<HiddenObjectWaitingRoot>());
                Tap(new Vector2(1900f, 1400f));
                // The seventh miss must bring the waiting screen within five game seconds.
                Game.Await<HiddenObjectWaitingRoot>(5f);
            }
        }

        /// <summary>
        /// From the island through the browser to a started round of scene 001-01.
        /// </summary>
        private static void StartScene()
        {
            // A returning player is needed so that the island and the scene browser are reachable.
            Game.BootReturningPlayer();
            Game.Click(OpenSceneBrowser().Cards.SceneCards[0].Button);
            Game.Until(() => TapToStartShown(), 60f, "tap to start");
            Game.Click(Game.Find<HiddenObjectTapToStartRoot>().StartButton);
            // The start button begins the round: scoring is active from here on.
            Assert.True(Game.Get<SceneScoring>().IsActive);
        }

        private static void FindAllItems(HiddenObjectSession session)
        {
            // Each pass waits until items are active again, because found items are replaced after
            // a delay; if none come within 10 seconds, Until throws.
            while (!session.FoundAllItems())
            {
                Game.Until(() => session.ActiveItems.Count > 0, 10f, "next item");
                Tap(session.ActiveItems[0].transform.position);
            }
        }

        private static GameObject LevelObject(string name)
        {
            // GetComponentsInChildren is given true so it also returns inactive objects, which the
            // tests check as hidden; First throws when no object has the name.
            return Game.Get<HiddenObjectSceneController>().SceneRoot.SceneParent.GetComponentsInChildren<Transform>(true)
                .First(t => t.name == name).gameObject;
        }

        private static bool TapToStartShown()
        {
            // The round is prepared and the loading screen gone before the start tap is taken.
            var tapToStart = Game.Find<HiddenObjectTapToStartRoot>();
            // Null ActiveItems gives null from ?.Count, and null > 0 is false, so a session that
            // is not prepared yet counts as not shown.
            return tapToStart != null && tapToStart.gameObject.activeInHierarchy
                && Game.Get<HiddenObjectSession>().ActiveItems?.Count > 0
                && !Game.Get<Alsanor.Adv5.Loading.LoadingController>().SceneRoot.Canvas.enabled;
        }

        private static SceneBrowserRoot OpenSceneBrowser()
        {
            // The island's play button opens the browser; the browser's root is then taken from
            // its controller.
            Game.Click(Game.Get<IslandUIController>().SceneRoot.PlayButton.Button);
            var browser = Game.Get<SceneBrowserController>().SceneRoot;
            // The list can't be scrolled while the browser's show chain runs; its listeners come last.
            Game.Until(() => !browser.ScrollRect.enabled, 10f, "scene browser opening");
            Game.Until(() => browser.ScrollRect.enabled, 30f, "scene browser shown");
            return browser;
        }

        private static SceneBrowserRoot ReopenSceneBrowser(SceneBrowserRoot browser)
        {
            // Closing and waiting for the browser to go inactive lets OpenSceneBrowser start a
            // full new show chain.
            Game.Click(browser.CloseButton);
            Game.Until(() => !browser.gameObject.activeInHierarchy, 10f, "scene browser closed");
            return OpenSceneBrowser();
        }

        private static void Tap(Vector2 screenPosition)
        {
            // The tap goes straight to the receiver on the scene root's collider, with a pointer
            // event at the given screen position.
            var receiver = Game.Find<HiddenObjectSceneRoot>().Collider.GetComponent<TouchInteractionReceiver>();
            receiver.OnPointerClick(new PointerEventData(EventSystem.current) { position = screenPosition });
            // One frame lets the game act on the tap before the caller checks the result.
            EngineLoop.Step();
        }
    }
}
