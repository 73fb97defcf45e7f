using System.IO;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.OutOfCurrency;
using Alsanor.Adv5.PurchaseFailed;
using Alsanor.Adv5.Services;
using Alsanor.Foundation.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class IslandActionsTests : IslandTestBase
    {
        [Fact]
        public void ObstacleIsClearedForItsCoinsOnTheSecondTapAndGivesItsRewards()
        {
            Game.BootReturningPlayer();
            var obstacle = Game.Get<IsoItemStateService>().FindWithConfigId("401").First();
            Select(obstacle);
            var view = Menu.ObstaclesView;
            Assert.True(view.gameObject.activeInHierarchy);
            Assert.Equal("10", view.CoinsText.text);

            // The first tap only asks to confirm.
            Game.Click(view.ClearButton);
            Assert.True(Game.Get<IsoItemStateService>().Contains(obstacle));
            Game.Click(view.ClearButton);

            Assert.False(Game.Get<IsoItemStateService>().Contains(obstacle));
            Assert.Null(Game.Get<GridMap>().IsoItemAt(obstacle.Origin));
            Assert.Null(Game.Get<SelectedIsoItemProvider>().SelectedIsoItem);
            // 10 coins paid, its 20 coins of obstacle rewards claimed; the HUD follows.
            Assert.Equal(510, Coins);
            var hud = Game.Find<HudRoot>();
            Game.Until(() => hud.CoinsView.AmountText.text == "510", 5f, "coins shown");

            // An obstacle without rewards only costs its price.
            Game.Get<ObstacleRewardConfigService>().Init(JSON.Deserialize("{\"rewards\": {}}"));
            Select(Game.Get<IsoItemStateService>().FindWithConfigId("401").First());
            Game.Click(Menu.ObstaclesView.ClearButton);
            Game.Click(Menu.ObstaclesView.ClearButton);
            Assert.Equal(500, Coins);
        }

        [Fact]
        public void ObstacleTheCoinsDoNotCoverStaysAndTheOutOfCurrencyPopupOpens()
        {
            Game.BootReturningPlayer();
            Game.Get<IGameStateService>().Save(() => Game.Get<CurrencyStateService>().RemoveCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 495 }));
            var obstacle = Game.Get<IsoItemStateService>().FindWithConfigId("401").First();
            Select(obstacle);
            Game.Click(Menu.ObstaclesView.ClearButton);
            Game.Click(Menu.ObstaclesView.ClearButton);

            Game.Await<OutOfCurrencyPopupRoot>(5f);
            Assert.True(Game.Get<IsoItemStateService>().Contains(obstacle));
            Assert.Equal(5, Coins);
        }

        [Fact]
        public void BuildingIsBuiltSpedUpForDiamondsAndCollectsItsCoins()
        {
            Game.BootReturningPlayer();
            var building = Place("457", new IntVector(40, 45));
            Assert.Equal(400, Coins);

            // Level 0: the building menu's upgrade button opens the popup that starts the build.
            Select(building);
            Game.Click(Menu.BuildingsView.UpgradeButton);
            var popup = Game.Await<UpgradeBuildingPopupRoot>(5f);
            ClickUntil(popup.UpgradeButton, () => building.IsUpgradeInProgress);
            Assert.True(building.IsUpgradeInProgress);
            Assert.NotNull(Game.Get<IslandConstructionController>().GetContructionController(building));

            // Under construction: the speed-up costs diamonds by the time left, on the second tap.
            EngineLoop.Run(4f);
            Select(building);
            var construction = Menu.ConstructionView;
            Assert.True(construction.gameObject.activeInHierarchy);
            Game.Click(construction.SpeedupButton);
            Assert.True(building.IsUpgradeInProgress);
            int price = Game.Get<IsoItemStateService>().GetInstantUpgradeCost(building).Amount;
            Assert.InRange(price, 1, 49);
            Game.Click(construction.SpeedupButton);

            Assert.False(building.IsUpgradeInProgress);
            Assert.Equal(1, building.Level);
            Assert.Equal(50 - price, Diamonds);
            Assert.Null(Game.Get<SelectedIsoItemProvider>().SelectedIsoItem);

            // Built, it makes a coin a second, up to 50; the menu collects them.
            EngineLoop.Run(20f);
            Select(building);
            Assert.True(Menu.BuildingsView.CollectCoinsButton.interactable);
            int made = building.GetCurrentGeneratedCoins(Game.Get<IScheduler>().UtcNow).Amount;
            Assert.InRange(made, 19, 21);
            Game.Click(Menu.BuildingsView.CollectCoinsButton);
            Assert.Equal(400 + made, Coins);
            Assert.False(Menu.BuildingsView.CollectCoinsButton.interactable);
        }

        [Fact]
        public void FinishedBuildIsAcceptedFromItsTooltipAndTheNextUpgradeBuysTheMissingMaterials()
        {
            Game.BootReturningPlayer();
            var building = Place("457", new IntVector(40, 45));
            Select(building);
            Game.Click(Menu.BuildingsView.UpgradeButton);
            ClickUntil(Game.Await<UpgradeBuildingPopupRoot>(5f).UpgradeButton, () => building.IsUpgradeInProgress);

            int flowers = Game.Get<IsoItemStateService>().GetCurrentFlowers();
            EngineLoop.Run(11f);
            var tooltip = Game.Get<IslandTooltipsController>().GetActiveTooltips().OfType<TimerTooltipView>().Single();
            Assert.True(tooltip.TimerFinishedButton.gameObject.activeSelf);
            Game.Click(tooltip.TimerFinishedButton);
            Assert.Equal(1, building.Level);
            Assert.False(building.IsUpgradeInProgress);
            Assert.Equal(flowers + 10, Game.Get<IsoItemStateService>().GetCurrentFlowers());
            // Their flowers reach the next scene: its unlock popup opens; closed for later.
            var unlock = Game.Await<SceneUnlockPopupRoot>(10f);
            EngineLoop.Run(2f);
            ((SceneUnlockPopupController) Game.Get<SceneLoader>().GetLoadedController(typeof(SceneUnlockPopupController))).Close();
            Game.Until(() => unlock == null || !unlock.gameObject.activeInHierarchy, 5f, "unlock popup closed");

            // Level 1 to 2 needs a wood the player lacks: bought for a diamond, then used up.
            Select(building);
            Game.Click(Menu.BuildingsView.UpgradeButton);
            ClickUntil(Game.Await<UpgradeBuildingPopupRoot>(5f).UpgradeButton, () => building.IsUpgradeInProgress);
            Assert.Equal(49, Diamonds);
            Assert.Equal(0, Game.Get<MaterialStateService>().GetMaterialAmount("wood"));
            Assert.NotNull(Game.Get<IslandConstructionController>().GetContructionController(building));
        }

        [Fact]
        public void ClosedSceneUnlockPopupSlidesItsCharacterOutBeforeReleasingIt()
        {
            const string hash = "0123456789abcdef0123456789abcdef";
            Game.WithDataCopy(copy =>
            {
                string android = Path.Combine(copy, "cdn", "1", "Android");
                Directory.CreateDirectory(Path.Combine(android, "characters"));
                File.WriteAllText(Path.Combine(android, "characters", "june_" + hash), "{\"assets/bundles/characters/june/june.prefab\": null}");
                string manifest = Path.Combine(android, "manifest.json");
                File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("\"bundles\": [",
                    "\"bundles\": [{\"name\": \"characters/june\", \"hash\": \"" + hash + "\", \"crc\": 0, \"size\": 0, \"dependencies\": []},"));
            }, () =>
            {
                Game.BootReturningPlayer();
                var scene = Game.Get<SceneConfigService>().Configs.First();
                Game.Get<PopupLoader>().Load<SceneUnlockPopupRoot, SceneUnlockPopupController>(controller =>
                {
                    controller.SceneRoot.gameObject.SetActive(true);
                    return controller.Init(scene);
                });
                var popup = Game.Await<SceneUnlockPopupRoot>(10f);
                Game.Until(() => popup.CharacterContainer.childCount == 1, 10f, "character loaded");
                EngineLoop.Run(2f);
                var character = popup.CharacterContainer.GetChild(0).gameObject;

                ((SceneUnlockPopupController) Game.Get<SceneLoader>().GetLoadedController(typeof(SceneUnlockPopupController))).Close();
                EngineLoop.Step();
                Assert.True(character != null && character.activeSelf);
                Game.Until(() => !popup.gameObject.activeSelf, 5f, "unlock popup hidden");
                EngineLoop.Step();
                Assert.True(character == null);
            });
        }

        [Fact]
        public void SpeedUpTheDiamondsDoNotCoverOpensTheOutOfCurrencyPopup()
        {
            Game.BootReturningPlayer();
            var building = Place("457", new IntVector(40, 45));
            Select(building);
            Game.Click(Menu.BuildingsView.UpgradeButton);
            ClickUntil(Game.Await<UpgradeBuildingPopupRoot>(5f).UpgradeButton, () => building.IsUpgradeInProgress);

            // Ten seconds left cost 100 diamonds.
            Select(building);
            Game.Click(Menu.ConstructionView.SpeedupButton);
            Game.Click(Menu.ConstructionView.SpeedupButton);
            Game.Await<OutOfCurrencyPopupRoot>(5f);
            Assert.True(building.IsUpgradeInProgress);
            Assert.Equal(50, Diamonds);
        }

        [Fact]
        public void DraggedBuildingIsPutDownWhereItFitsAndNotOnAnotherItem()
        {
            Game.BootReturningPlayer();
            var building = Place("457", new IntVector(40, 45));
            Select(building);

            Drag(new IntVector(40, 45), new IntVector(33, 51));
            Assert.True(building.IsInMovementMode);
            Assert.True(Menu.MovementView.gameObject.activeInHierarchy);
            Assert.False(Menu.MovementView.ConfirmButton.interactable);
            Game.Get<InjectionFactory>().Create<ConfirmMovementIsoItemCommand>(building).Execute();
            Assert.True(building.IsInMovementMode);
            Assert.Equal(new IntVector(40, 45), building.Origin);

            Drag(new IntVector(33, 51), new IntVector(44, 46));
            Assert.True(Menu.MovementView.ConfirmButton.interactable);
            Game.Click(Menu.MovementView.ConfirmButton);
            Assert.False(building.IsInMovementMode);
            Assert.Equal(new IntVector(44, 46), building.Origin);
            var grid = Game.Get<GridMap>();
            Assert.Same(building, grid.IsoItemAt(new IntVector(45, 47)));
            Assert.Null(grid.IsoItemAt(new IntVector(40, 45)));
            Assert.Null(Game.Get<SelectedIsoItemProvider>().SelectedIsoItem);
        }

        [Fact]
        public void DecorationIsSoldForHalfItsPrice()
        {
            Game.BootReturningPlayer();
            var decoration = Place("101", new IntVector(40, 45));
            // Bought again at the next tile; cancelled.
            Game.Click(Menu.PlacementView.CancelButton);
            Assert.Equal(450, Coins);
            // Placed decorations finish at once: the tooltip takes them to level 1.
            Game.Get<InjectionFactory>().Create<ExecuteTooltipActionCommand>(decoration).Execute();
            Assert.Equal(1, decoration.Level);

            Select(decoration);
            var view = Menu.DecorationsView;
            Assert.True(view.SellButton.gameObject.activeSelf);
            Game.Click(view.SellButton);
            var popup = Game.Await<SellIsoItemPopupRoot>(5f);
            Assert.Equal("25", popup.PriceText.text);
            ClickUntil(popup.SellButton, () => !Game.Get<IsoItemStateService>().Contains(decoration));

            Assert.Equal(475, Coins);
            Assert.Null(Game.Get<GridMap>().IsoItemAt(new IntVector(40, 45)));
            Assert.Null(Game.Get<SelectedIsoItemProvider>().SelectedIsoItem);
        }

        [Fact]
        public void RegionWithItsStarsIsUnlockedForItsCompassesInDiamondsAndFreesTheSubregionBehindIt()
        {
            Game.BootReturningPlayer();
            // Clouds over the region at (50, 40) and the subregion behind it, which they surround.
            var items = Game.Get<IsoItemStateService>();
            var cloud = Game.Get<IsoItemConfigService>().GetConfig("301").Value;
            Game.Get<IGameStateService>().Save(() =>
            {
                items.Add(items.CreateIsoItemFromConfig(cloud, new IntVector(50, 40)));
                items.Add(items.CreateIsoItemFromConfig(cloud, new IntVector(60, 40)));
            });
            ReloadIsland();
            items = Game.Get<IsoItemStateService>();
            Assert.Equal(2, items.FindWithCategory(IsoItemCategory.Region).Count());
            int obstacles = items.FindWithConfigId("401").Count();
            var region = Game.Get<GridMap>().IsoItemAt(new IntVector(55, 45));
            Assert.Equal(new IntVector(50, 40), region.Origin);

            // Without its 3 stars the unlock button stays off.
            Select(region);
            Game.Click(Menu.RegionView.PopupButton);
            var popup = Game.Await<RegionUnlockPopupRoot>(5f);
            Assert.False(popup.UnlockButton.interactable);
            ClickUntil(popup.CloseButton, () => popup == null || !popup.gameObject.activeInHierarchy);

            var scenes = Game.Get<SceneStateService>();
            Game.Get<IGameStateService>().Save(() => scenes.FinishHiddenObjectScene(scenes.GetScene("001-01"), 6000));
            Assert.Equal(3, scenes.TotalStars);
            Game.Click(Menu.RegionView.PopupButton);
            popup = Game.Await<RegionUnlockPopupRoot>(5f);
            Assert.True(popup.UnlockButton.interactable);
            Assert.Equal("5", popup.PriceText.text);
            ClickUntil(popup.UnlockButton, () => !items.Contains(region));

            // Five compasses missing: five diamonds. The subregion is no longer surrounded.
            Assert.Equal(45, Diamonds);
            Assert.Empty(items.FindWithCategory(IsoItemCategory.Region));
            Assert.Null(Game.Get<GridMap>().IsoItemAt(new IntVector(55, 45)));
            Assert.True(items.FindWithConfigId("401").Count() > obstacles);
        }

        [Fact]
        public void OpenedStarBoxShowsThreeDrawnCardsWhoseRewardsThePlayerGets()
        {
            Game.BootReturningPlayer();
            var boxes = Game.Get<StarBoxStateService>();
            var popup = OpenStarBoxPopupWithOneBox();
            Assert.Equal("1", popup.StarBoxCounterLabel.text);
            var energy = Game.Get<EnergyStateService>().EnergyState;
            int before = energy.CurrentEnergy;
            string log = "";
            Application.LogCallback listen = (message, trace, type) => log += message + "\n";
            Application.logMessageReceived += listen;

            Game.Click(popup.OpenStarboxButton);
            Assert.Equal(0, boxes.GetAmount(BoxType.StarBox));
            Game.Until(() => popup.DoneButton.interactable, 10f, "cards shown");
            Application.logMessageReceived -= listen;
            Assert.Equal("0", popup.StarBoxCounterLabel.text);

            // The star box's table: coins, energy or an island item.
            var titles = popup.GetComponentsInChildren<StarBoxCardView>().Where(card => card.gameObject.activeInHierarchy).Select(card => card.TitleText.text).ToList();
            Assert.Equal(StarBoxConfigService.CardsPerBox, titles.Count);
            Assert.All(titles, title => Assert.Contains(title, new[] { "reward.coins.title", "reward.energy.title", "reward.iso.title" }));
            Assert.Equal(500 + 100 * titles.Count(title => title == "reward.coins.title"), Coins);
            // The energy card's offer, a refill of one full bar, is found by its id.
            Assert.Equal(before + energy.MaxEnergy * titles.Count(title => title == "reward.energy.title"), energy.CurrentEnergy);
            Assert.DoesNotContain("No EnergyOfferConfig", log);

            // Closed before its cards are turned: they turn as it goes, and the HUD follows the
            // coins again afterwards.
            Game.Click(popup.CloseButton);
            Game.Until(() => Game.Find<StarboxPopupRoot>() == null || !popup.gameObject.activeInHierarchy, 10f, "popup closed");
            Select(Game.Get<IsoItemStateService>().FindWithConfigId("401").First());
            Game.Click(Menu.ObstaclesView.ClearButton);
            Game.Click(Menu.ObstaclesView.ClearButton);
            var hud = Game.Find<HudRoot>();
            Game.Until(() => hud.CoinsView.AmountText.text == Coins.ToString(), 5f, "coins shown");
        }

        [Fact]
        public void WelcomeOfferStartsAtThreeStarsOpensFromItsButtonAndAnUnpaidPurchaseGrantsNothing()
        {
            Game.BootReturningPlayer();
            var sales = Game.Get<SaleStateService>();
            var scenes = Game.Get<SceneStateService>();
            // Two stars are not enough; the third starts it.
            Game.Get<IGameStateService>().Save(() => scenes.FinishHiddenObjectScene(scenes.GetScene("001-01"), 3000));
            Game.Get<InjectionFactory>().Create<InitSalesCommand>().Execute();
            Assert.False(sales.IsWelcomeOfferActive());

            Game.Get<IGameStateService>().Save(() => scenes.FinishHiddenObjectScene(scenes.GetScene("001-01"), 3000));
            Game.Get<InjectionFactory>().Create<InitSalesCommand>().Execute();
            Assert.True(sales.IsWelcomeOfferActive());
            // Seen today: the reminder doesn't open it at the island's load.
            Game.Get<IGameStateService>().Save(() => sales.SetSaleShown("sale.welcome.tier5"));
            ReloadIsland();
            Assert.Null(Game.Find<WelcomeOfferPopupRoot>());

            var button = Game.Find<IslandUIRoot>().WelcomeOfferButton.Button;
            Assert.True(button.gameObject.activeInHierarchy);
            Game.Click(button);
            var popup = Game.Await<WelcomeOfferPopupRoot>(5f);
            var store = popup.StoreView;
            AwaitInput(popup);

            // The store stand-in declines the payment: the button comes back, nothing is granted.
            Game.Click(store.BuyButton);
            Assert.False(store.BuyButton.interactable);
            Game.Until(() => store.BuyButton.interactable, 10f, "purchase answered");
            Assert.Equal(500, Coins);
            Assert.Equal(50, Diamonds);
            Assert.True(Game.Get<SaleStateService>().IsWelcomeOfferActive());
            // The failure shows over the open offer at once.
            var failed = Game.Await<PurchaseFailedPopupRoot>(5f);
            Assert.True(popup.gameObject.activeInHierarchy);
            ClickUntil(failed.OkayButton, () => !failed.gameObject.activeInHierarchy);

            // Closed from the store, the offer asks once more (its nag page) before it goes; each
            // page's hide animation ends with its Closed event.
            const int closed = (int) WelcomeOfferBaseController.AnimationState.Closed;
            Game.Click(store.CloseButton);
            Game.Until(() =>
            {
                store.AnimationEventDispatcher.OnAnimationEvent(closed);
                popup.NagView.AnimationEventDispatcher.OnAnimationEvent(Open);
                return popup.NagView.gameObject.activeInHierarchy && popup.RootCanvasGroup.interactable;
            }, 5f, "nag page");
            Game.Click(popup.NagView.CloseButton);
            Game.Until(() =>
            {
                popup.NagView.AnimationEventDispatcher.OnAnimationEvent(closed);
                return Game.Find<WelcomeOfferPopupRoot>() == null;
            }, 5f, "offer closed");
            EngineLoop.Run(1f);

            // Opened a second time, the offer buys once: the button comes back.
            Game.Click(button);
            popup = Game.Await<WelcomeOfferPopupRoot>(5f);
            AwaitInput(popup);
            Game.Click(popup.StoreView.BuyButton);
            Game.Until(() => popup.StoreView.BuyButton.interactable, 10f, "second purchase answered");
        }

        /// <summary>
        /// A popup's buttons answer once it is shown.
        /// </summary>
        private static void ClickUntil(UnityEngine.UI.Button button, System.Func<bool> done)
        {
            Game.Until(() =>
            {
                button.onClick.Invoke();
                return done();
            }, 5f, button.name);
            EngineLoop.Step();
        }

        private static IslandContextMenuRoot Menu
        {
            get { return Game.Get<IslandContextMenuController>().SceneRoot; }
        }

        private static int Coins
        {
            get { return Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins); }
        }

        private static int Diamonds
        {
            get { return Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Diamonds); }
        }

        private const int Open = (int) WelcomeOfferBaseController.AnimationState.Open;

        /// <summary>
        /// The offer takes input once its page has come in: its show animation ends with its Open
        /// event.
        /// </summary>
        private static void AwaitInput(WelcomeOfferPopupRoot popup)
        {
            EngineLoop.Run(3f);
            Assert.False(popup.RootCanvasGroup.interactable);
            Game.Until(() =>
            {
                popup.StoreView.AnimationEventDispatcher.OnAnimationEvent(Open);
                return popup.RootCanvasGroup.interactable;
            }, 5f, "store page");
        }

        /// <summary>
        /// The player starts the game again: the saved island is loaded.
        /// </summary>
        private static void ReloadIsland()
        {
            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 30f, "save");
            Game.Boot(true);
            Game.Click(Game.Await<Alsanor.Adv5.FacebookConnect.LoginRoot>().PlayButton);
            Game.AwaitIsland();
        }

        private static void Drag(IntVector from, IntVector to)
        {
            var isometry = Game.Get<IslandIsometryController>().SceneRoot;
            var receiver = isometry.TouchInteractionReceiver;
            Vector2 start = Grid.GridToScreenPosition(new Vector2(from.X + 0.5f, from.Y + 0.5f), isometry.IsoCamera);
            Vector2 end = Grid.GridToScreenPosition(new Vector2(to.X + 0.5f, to.Y + 0.5f), isometry.IsoCamera);
            receiver.OnBeginDrag(new PointerEventData(EventSystem.current) { position = start });
            receiver.OnDrag(new PointerEventData(EventSystem.current) { position = end, delta = end - start });
            receiver.OnEndDrag(new PointerEventData(EventSystem.current) { position = end });
            EngineLoop.Step();
        }

        private static void Select(IsoItemState isoItem)
        {
            Game.Get<InjectionFactory>().Create<SelectionCommand>(isoItem).Execute();
            EngineLoop.Step();
        }

        /// <summary>
        /// Bought as from the shop: placement mode at the spot, then the placement menu's confirm.
        /// </summary>
        private static IsoItemState Place(string id, IntVector position)
        {
            var config = Game.Get<IsoItemConfigService>().GetConfig(id).Value;
            Game.Get<InjectionFactory>().Create<EnterPlacementIsoItemCommand>(config, position).Execute();
            var isoItem = Game.Get<SelectedIsoItemProvider>().SelectedIsoItem;
            Game.Click(Menu.PlacementView.ConfirmButton);
            Assert.True(Game.Get<IsoItemStateService>().Contains(isoItem));
            return isoItem;
        }
    }
}
