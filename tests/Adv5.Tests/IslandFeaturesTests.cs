/*
 * Drives island features end to end through the running game. Each test boots a returning player,
 * changes saved state inside an IGameStateService.Save callback, then clicks the real UI, waiting
 * on it with Game.Await and Game.Until before checking the state services. The photobook test
 * collects photos in the book's order up to the chosen one and solves its nine-piece puzzle with
 * simulated drags. The landmark test reads the popup's step list around an ad-earned shift, the
 * seasonal test collects a set and places its centrepiece, and the Facebook test fakes a login and
 * follows both popups. Steps and Pointer are shared helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.Puzzle;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Services.Commands;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class IslandFeaturesTests : IslandTestBase
    {
        /// <summary>
        /// Runs once per photo id. Photos before the given one in the book's order are completed on
        /// the way, so each case starts from a different amount of progress.
        /// </summary>
        [Theory]
        [InlineData("virginia_1")]
        [InlineData("june_1")]
        public void PhotobookPuzzleOfACollectedPhotoIsSolvedAndItsEnergyRewardClaimed(string photoId)
        {
            Game.BootReturningPlayer();
            var photobook = Game.Get<PhotobookStateService>();
            Game.Get<IGameStateService>().Save(() =>
            {
                // The book offers the photos in turn: those before it are collected and solved first.
                while (true)
                {
                    // PickPhotoConfig yields the photo the book offers now; filling all its
                    // CardsRequired cards makes it collected.
                    var photo = photobook.PickPhotoConfig();
                    for (int i = 0; i < photo.CardsRequired; i++)
                    {
                        photobook.IncreaseCards(photo);
                    }

                    // The loop stops after the target's cards are filled but before
                    // CompletePuzzle, so the target's puzzle is the one left open. Every earlier
                    // photo is completed, which lets PickPhotoConfig move on to the next.
                    if (photo.PhotoId == photoId)
                    {
                        break;
                    }

                    photobook.CompletePuzzle(photo.PhotoId);
                }

                // The photobook tutorial is marked seen, so the journal click below is expected to
                // open the book itself.
                Game.Get<TutorialStateService>().SetHasSeenPhotobookTutorial();
            });
            // Refreshes the journal button from the state saved above before the button is
            // clicked.
            Game.Get<IslandUIController>().UpdatePhotobookButton();
            Game.Click(Game.Find<IslandUIRoot>().JournalButton.Button);

            // The book opens on the photo whose puzzle waits; the button shows once the photo has loaded.
            var page = Game.Await<PhotobookRoot>(10f).DetailPage;
            // The timeout is 10 seconds. The label names the wait when it fails.
            Game.Until(() => page.PuzzleView.PuzzleBoard.GetComponentsInChildren<PuzzlePieceView>().Length == 9
                && page.StartPuzzleButton.gameObject.activeInHierarchy, 10f, "puzzle ready");
            Game.Click(page.StartPuzzleButton);
            // One second of engine time lets the started puzzle settle before the drags are sent.
            EngineLoop.Run(1f);

            // Each piece is dragged beside the first piece, where the cut puts it.
            var receiver = page.PuzzleView.TouchInteractionReceiver;
            // Pieces are keyed by GameObject name, piece_0 to piece_8, so each id below maps to
            // its piece.
            var pieces = page.PuzzleView.PuzzleBoard.GetComponentsInChildren<PuzzlePieceView>().ToDictionary(view => view.name);
            Vector2 first = pieces["piece_0"].transform.position;
            for (int id = 1; id < 9; id++)
            {
                Vector2 at = pieces["piece_" + id].transform.position;
                receiver.OnBeginDrag(Pointer(at));
                // The target is column id % 3 and row id / 3, on a 100-unit grid anchored at
                // piece_0 and growing right and down. For example, id 5 goes to first + (200,
                // -100): third column, second row. The begin, drag and end calls go straight to
                // the receiver, not through EventSystem raycasts.
                receiver.OnDrag(Pointer(first + new Vector2(100f * (id % 3), -100f * (id / 3))));
                receiver.OnEndDrag(Pointer(first + new Vector2(100f * (id % 3), -100f * (id / 3))));
            }

            Assert.True(photobook.IsPuzzleCompleted(photoId));
            // Energy is checked right after the last drop, before the reward is claimed below.
            Assert.Equal(200, Game.Get<EnergyStateService>().EnergyState.CurrentEnergy);
            Game.Until(() => page.PuzzleView.RewardViewCanvas.gameObject.activeInHierarchy, 5f, "reward shown");
            Game.Click(page.PuzzleView.ClaimRewardButton);
            // Claiming hides the reward canvas and brings back the photo's name on the page.
            Assert.False(page.PuzzleView.RewardViewCanvas.gameObject.activeInHierarchy);
            Assert.True(page.PhotoName.gameObject.activeInHierarchy);
        }

        [Fact]
        public void LandmarkPopupShowsTheStepsAndItsDialogueAndAnAdEarnsAnExtraShift()
        {
            // Landmark "50" is selected through SelectionCommand, which gives the context menu its
            // upgrade button.
            Game.BootReturningPlayer();
            var landmark = Game.Get<IsoItemStateService>().IsoItems.First(item => item.Id == "50");
            Game.Get<InjectionFactory>().Create<SelectionCommand>(landmark).Execute();
            Game.Click(Game.Get<IslandContextMenuController>().SceneRoot.LandmarksView.UpgradeButton);
            var popup = Game.Await<LandmarkPopupRoot>(10f);

            // The first visit plays the landmark's story of its level.
            var dialogue = Game.Await<DialogueUIRoot>(10f);
            Game.Until(() => dialogue.gameObject.activeInHierarchy, 10f, "dialogue");
            // The first dialogue line is matched exactly, so a change to the landmark's story text
            // breaks this assertion.
            Assert.Equal("The old lighthouse needs some work.", dialogue.LineText.text);
            Game.Click(dialogue.ContinueButton);
            Game.Until(() => !dialogue.gameObject.activeInHierarchy, 5f, "dialogue over");

            // Level 1: two dots and the level, two bars each, none done; the first dot is next.
            Assert.Equal(new[] { "0/0 True", "0/0 False", "0/0 False" }, Steps(popup));
            // A renovation fills one bar. The renovate button then hides, and the ad button must
            // be both shown and interactable.
            Game.Click(popup.RenovateButton);
            Game.Until(() => popup.WatchAdButton.gameObject.activeSelf && popup.WatchAdButton.interactable, 5f, "ad offered");
            Assert.Equal(new[] { "1/0 True", "0/0 False", "0/0 False" }, Steps(popup));
            Assert.False(popup.RenovateButton.gameObject.activeSelf);

            // The ad earns a renovation without waiting for the cooldown.
            Game.Click(popup.WatchAdButton);
            // The ad brings the renovate button back. The landmark's VideoAdState records that the
            // ad was watched.
            Game.Until(() => popup.RenovateButton.gameObject.activeSelf, 10f, "extra shift");
            Assert.Equal(LandmarkVideoAdState.Watched, landmark.VideoAdState);
            Game.Click(popup.RenovateButton);
            Game.Until(() => popup.WatchAdButton.gameObject.activeSelf && popup.WatchAdButton.interactable, 5f, "next ad offered");
            // After the second shift, both bars of the first step are full and the highlight moves
            // to the second step; LevelBarProgress counts the two shifts.
            Assert.Equal(new[] { "1/1 False", "0/0 True", "0/0 False" }, Steps(popup));
            Assert.Equal(2, landmark.LevelBarProgress);
        }

        [Fact]
        public void SeasonalPopupShowsTheCollectedSetAndItsCentrepieceIsPlaced()
        {
            Game.BootReturningPlayer();
            var seasonal = Game.Get<SeasonalStateService>();
            var isoItems = Game.Get<IsoItemStateService>();
            // The spring set: two items of one point and one of two make the four points needed.
            // The popup is opened and closed once on the way.
            foreach (string id in new[] { "1001", "1002", "1003" })
            {
                // Each item is created from its config at IntVector.Zero with level 1.
                // TryAddingSeasonalCommand then offers it to the season's set.
                IsoItemState item = null;
                Game.Get<IGameStateService>().Save(() =>
                {
                    item = isoItems.CreateIsoItemFromConfig(Game.Get<IsoItemConfigService>().GetConfig(id).Value, IntVector.Zero);
                    item.Level = 1;
                });
                Game.Get<InjectionFactory>().Create<TryAddingSeasonalCommand>(item).Execute();
                // After the first item only, the popup is opened and closed, so the later items
                // are added with the popup already visited once.
                if (id == "1001")
                {
                    Game.Click(Game.Find<SeasonalButtonView>().Button);
                    var first = Game.Await<SeasonalSetPopupRoot>(10f);
                    Game.Until(() => first.ScrollList.enabled, 10f, "set shown");
                    Game.Click(first.CloseButton);
                    Game.Until(() => Game.Find<SeasonalSetPopupRoot>() == null, 5f, "popup closed");
                    // One second runs after the popup is gone, before the next item is added.
                    EngineLoop.Run(1f);
                }
            }

            Game.Click(Game.Find<SeasonalButtonView>().Button);
            var popup = Game.Await<SeasonalSetPopupRoot>(10f);
            Game.Until(() => popup.ScrollList.content.childCount == 3 && popup.ScrollList.enabled, 10f, "set shown");
            // One more frame is stepped after the three rows appear, before their contents are
            // read.
            EngineLoop.Step();
            // A row for each item of the set, ticked once collected.
            var rows = popup.ScrollList.content.GetComponentsInChildren<SeasonalCellView>();
            // Titles are compared as the raw key strings shown in the cells.
            Assert.Equal(new[] { "iso.1001.name", "iso.1002.name", "iso.1003.name" }, rows.Select(row => row.Title.text));
            // Only the first two rows' check marks are asserted.
            Assert.True(rows[0].CheckMark.gameObject.activeSelf && rows[1].CheckMark.gameObject.activeSelf);
            // The set is complete: the button places the centrepiece.
            Assert.Equal("popup.seasonal_event.place_button", popup.ShowButtonText.text);

            // With the set complete, the button selects centrepiece "1010" in placement mode
            // instead of unfolding the list.
            Game.Click(popup.ShowButton);
            var centrepiece = Game.Get<SelectedIsoItemProvider>().SelectedIsoItem;
            Assert.Equal("1010", centrepiece.Id);
            Assert.True(centrepiece.IsInPlacementMode);
            // A cell is chosen through TempPosition, then confirmed. Afterwards the grid holds the
            // item at that cell, the island's items include it, and no "1010" is left in
            // inventory.
            centrepiece.TempPosition = new IntVector(40, 45);
            Game.Click(Game.Get<IslandContextMenuController>().SceneRoot.PlacementView.ConfirmButton);
            Assert.True(isoItems.Contains(centrepiece));
            Assert.Same(centrepiece, Game.Get<GridMap>().IsoItemAt(new IntVector(40, 45)));
            Assert.Null(Game.Get<InventoryStateService>().GetItemState("1010"));
        }

        [Fact]
        public void FacebookConnectShowsTheSuccessPopupAndThenTheRewardScreen()
        {
            Game.BootReturningPlayer();
            var energy = Game.Get<EnergyStateService>().EnergyState;
            int before = energy.CurrentEnergy;
            var facebook = Game.Get<SocialStateService>().FacebookStateService;
            // The faked login is cleared in finally, so a failed assertion does not leave a
            // logged-in user for later tests.
            try
            {
                Facebook.Unity.FB.SetLoggedInForTest("fb-user-1", "fb-token-1");
                // Execute's result is started with StartAndCatch and not awaited. The test follows
                // the login's progress through the popups it opens.
                Game.Get<InjectionFactory>().Create<LoginWithFacebookCommand>(TrackingValues.Facebook.SourceSettings).Execute().StartAndCatch();
                var success = Game.Await<FacebookConnectSuccessPopupRoot>(10f);
                // The popup answers once shown, when its display has been counted.
                Game.Until(() => facebook.GetFbConnectSuccessDisplayedCount() == 1, 10f, "success shown");
                Assert.True(success.gameObject.activeInHierarchy);
                Assert.Equal("popup.social.headersuccess", success.TitleText.text);
                Game.Click(success.OkayButton);

                var reward = Game.Await<FacebookConnectRewardRoot>(10f);
                // Waiting for alpha to reach exactly 1 keeps the claim from being clicked while
                // the reward screen is still fading in.
                Game.Until(() => reward.gameObject.activeInHierarchy && reward.RootCanvasGroup.alpha == 1f, 10f, "reward shown");
                Assert.False(success.gameObject.activeInHierarchy);
                Game.Click(reward.ClaimButton);
                Game.Until(() => !reward.gameObject.activeInHierarchy, 5f, "reward closed");
                // Only an increase in energy is checked, not its size. CanClaimFacebookReward
                // turning false shows the reward can be claimed only once.
                Assert.True(energy.CurrentEnergy > before);
                Assert.False(facebook.CanClaimFacebookReward());
            }
            finally
            {
                Facebook.Unity.FB.SetLoggedInForTest(null, null);
            }
        }

        /// <summary>
        /// Each step of the popup's list: its bars' fill and whether it is the next to work on.
        /// </summary>
        private static List<string> Steps(LandmarkPopupRoot popup)
        {
            // Rows follow the order GetComponentsInChildren returns. Fill amounts print as 0 or 1
            // here, giving strings such as "1/0 True".
            return popup.SequenceListView.ScrollRect.content.GetComponentsInChildren<SequenceView>()
                .Select(step => string.Join("/", step.Bars.Select(bar => bar.fillAmount)) + " " + step.CurrentHighlight.activeSelf).ToList();
        }

        /// <summary>
        /// Builds an event bound to EventSystem.current with only its position set. It is used for
        /// all three drag calls.
        /// </summary>
        private static PointerEventData Pointer(Vector2 position)
        {
            return new PointerEventData(EventSystem.current) { position = position };
        }
    }
}
