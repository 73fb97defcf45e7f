using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Error;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.VideoAds;
using Alsanor.Adv5.Services;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class IslandRuleTests : IslandTestBase
    {
        [Fact]
        public void PhotoWhoseCardsAreNotAllCollectedOffersTheStarBoxInsteadOfItsPuzzle()
        {
            // The book's index: a panel per character, one photo slot each.
            System.Action<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> fillIndex = (scene, mode) =>
            {
                foreach (var root in scene.GetRootGameObjects().Where(go => scene.name == "Photobook").Select(go => go.GetComponent<PhotobookRoot>()))
                {
                    root.CharacterPanelView = Enumerable.Range(0, 2).Select(i =>
                    {
                        var panel = Prefab<CharacterPanelView>(root.gameObject).GetComponent<CharacterPanelView>();
                        var slot = Prefab<CharacterImageView>(panel.gameObject);
                        panel.CharacterImages = new[] { slot.GetComponent<CharacterImageView>() };
                        return panel;
                    }).ToArray();
                }
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += fillIndex;
            try
            {
                Game.BootReturningPlayer();
                var photobook = Game.Get<PhotobookStateService>();
                var photo = Game.Get<PhotobookConfigService>().GetConfig("virginia_1");
                Game.Get<IGameStateService>().Save(() =>
                {
                    for (int i = 0; i < photo.CardsRequired - 1; i++)
                    {
                        photobook.IncreaseCards(photo);
                    }

                    Game.Get<TutorialStateService>().SetHasSeenPhotobookTutorial();
                });
                Game.Get<IslandUIController>().UpdatePhotobookButton();
                Game.Click(Game.Find<IslandUIRoot>().JournalButton.Button);

                // No puzzle waits: the book opens on its index, where only the photo being collected can be tapped.
                var root = Game.Await<PhotobookRoot>(10f);
                Game.Until(() => root.CharacterPanelView.Any(panel => panel.gameObject.activeSelf), 10f, "index shown");
                var slots = root.CharacterPanelView.Select(panel => panel.CharacterImages[0]).ToList();
                Assert.Equal(new[] { true, false }, slots.Select(slot => slot.Button.interactable));
                Assert.Equal("4/5", slots[0].Amount.text);
                Game.Click(slots[0].Button);

                var page = root.DetailPage;
                Game.Until(() => !page.StartPuzzleButton.gameObject.activeSelf, 5f, "photo page");
                EngineLoop.Run(3f);
                Assert.True(page.OpenStarboxButton.gameObject.activeSelf);
                Assert.False(page.StartPuzzleButton.gameObject.activeSelf);
                Assert.Empty(page.PuzzleView.PuzzleBoard.GetComponentsInChildren<Alsanor.Adv5.Puzzle.PuzzlePieceView>());
                Assert.False(photobook.IsPuzzleCompleted("virginia_1"));
            }
            finally
            {
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= fillIndex;
            }
        }

        [Fact]
        public void IncompleteSeasonalSetOffersNoCentrepiece()
        {
            Game.BootReturningPlayer();
            var isoItems = Game.Get<IsoItemStateService>();
            IsoItemState item = null;
            Game.Get<IGameStateService>().Save(() =>
            {
                item = isoItems.CreateIsoItemFromConfig(Game.Get<IsoItemConfigService>().GetConfig("1001").Value, IntVector.Zero);
                item.Level = 1;
            });
            Game.Get<InjectionFactory>().Create<TryAddingSeasonalCommand>(item).Execute();

            Game.Click(Game.Find<SeasonalButtonView>().Button);
            var popup = Game.Await<SeasonalSetPopupRoot>(10f);
            Game.Until(() => popup.ScrollList.content.childCount == 3 && popup.ScrollList.enabled, 10f, "set shown");
            EngineLoop.Step();
            Assert.False(Game.Get<SeasonalStateService>().SeasonalState.IsComplete());
            Assert.NotEqual("popup.seasonal_event.place_button", popup.ShowButtonText.text);

            // The button only unfolds the list: nothing is put into placement.
            Game.Click(popup.ShowButton);
            EngineLoop.Run(1f);
            Assert.Null(Game.Get<SelectedIsoItemProvider>().SelectedIsoItem);
            Assert.Empty(isoItems.FindWithConfigId("1010"));
            Assert.True(popup.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ASeasonThatHasJustEndedOpensItsPopupWithTheListOff()
        {
            Game.BootReturningPlayer();
            var seasonal = Game.Get<SeasonalStateService>();
            seasonal.SeasonalState.Config.EndTime = Game.Get<IScheduler>().UtcNow.AddSeconds(-1);

            Game.Click(Game.Find<SeasonalButtonView>().Button);
            var popup = Game.Await<SeasonalSetPopupRoot>(10f);
            EngineLoop.Run(3f);
            Assert.Null(Game.Find<ErrorPopup>());
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.False(popup.ScrollList.enabled);
        }

        [Fact]
        public void StarBoxOpenWithNoBoxLeftDrawsNothing()
        {
            Game.BootReturningPlayer();
            var boxes = Game.Get<StarBoxStateService>();
            var popup = OpenStarBoxPopupWithOneBox();
            Game.Click(popup.OpenStarboxButton);
            Game.Until(() => popup.DoneButton.interactable, 10f, "cards shown");
            var coins = Game.Get<CurrencyStateService>();
            int before = coins.GetUsersAmountOfType(CurrencyType.Coins);
            int energy = Game.Get<EnergyStateService>().EnergyState.CurrentEnergy;

            // A tap that still reaches the box once it is used up is ignored.
            popup.OpenStarboxButton.onClick.Invoke();
            EngineLoop.Run(3f);
            Assert.Equal(0, boxes.GetAmount(BoxType.StarBox));
            Assert.Equal(before, coins.GetUsersAmountOfType(CurrencyType.Coins));
            Assert.Equal(energy, Game.Get<EnergyStateService>().EnergyState.CurrentEnergy);
            Assert.True(popup.DoneButton.interactable);
        }

        [Fact]
        public void LandmarkAdCancelledOnItsLoadingScreenEarnsNoExtraShift()
        {
            Game.BootReturningPlayer();
            var landmark = Game.Get<IsoItemStateService>().IsoItems.First(item => item.Id == "50");
            Game.Get<IGameStateService>().Save(Game.Get<TutorialStateService>().SetHasSeenLandmarkTutorial);
            Game.Get<InjectionFactory>().Create<SelectionCommand>(landmark).Execute();
            Game.Click(Game.Get<IslandContextMenuController>().SceneRoot.LandmarksView.UpgradeButton);
            var popup = Game.Await<LandmarkPopupRoot>(10f);
            // The popup answers once shown: the first shift ends the renovation for now.
            Game.Until(() =>
            {
                popup.RenovateButton.onClick.Invoke();
                return !popup.RenovateButton.gameObject.activeSelf;
            }, 10f, "renovated");
            Game.Until(() => popup.WatchAdButton.gameObject.activeSelf && popup.WatchAdButton.interactable, 5f, "ad offered");

            // The player leaves the ad's loading screen before the video has paid out.
            Game.Click(popup.WatchAdButton);
            var ad = Game.Await<VideoAdsRoot>(5f);
            Game.Until(() => ad.gameObject.activeInHierarchy, 5f, "ad screen");
            Game.Click(ad.CancelButton);
            EngineLoop.Run(3f);

            Assert.False(ad.gameObject.activeInHierarchy);
            Assert.NotEqual(LandmarkVideoAdState.Watched, landmark.VideoAdState);
            Assert.False(popup.RenovateButton.gameObject.activeSelf);
            Assert.True(popup.WatchAdButton.gameObject.activeSelf && popup.WatchAdButton.interactable);

            // The ad screen gave the hard reload back: after more than a minute in the background
            // the game starts again.
            var binder = StartBehaviour.Binder;
            var lifeCycle = GameObject.Find("LifeCycle");
            lifeCycle.SendMessage("OnApplicationPause", true);
            EngineLoop.Run(61f);
            lifeCycle.SendMessage("OnApplicationPause", false);
            Game.Until(() => StartBehaviour.Binder != binder, 30f, "second start");
        }

        [Fact]
        public void AnItemLargerThanATileIsCentredOnItsOwnFootprint()
        {
            var origin = new IntVector(10, 10);
            var camera = new GameObject("IsoCamera").AddComponent<Camera>();
            foreach (int size in new[] { 2, 3 })
            {
                Vector2 footprintCentre = Grid.WorldPositionUsingAlignment(origin, size, Alignment.Center);
                Assert.True(Vector2.Distance(footprintCentre, Grid.CenteredScreenPosition(origin, size, camera)) < 1f);
                Assert.Equal(new IntVector(11, 11), Grid.CenteredGridPosition(origin, size));
            }
        }
    }
}
