/*
 * Boots the game as a returning player and checks the saved island, the shop tabs and the path
 * from buying a building to placing it, using the scene content the base class adds on load. The
 * tests act through Game.Click and injected commands, then read results from state services such
 * as IsoItemStateService and CurrencyStateService and from the HUD texts. OpenShop waits until the
 * shop list is enabled with cards in it. Cards steps one frame before reading cards, and CardNames
 * keeps only the active ones, so what a tab shows can be compared as a list of strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Assert = Xunit.Assert;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    /// <summary>
    /// Deriving from IslandTestBase means each test's loaded scenes get their extra content, and
    /// the base's Dispose unhooks that after each test.
    /// </summary>
    public class IslandTests : IslandTestBase
    {
        [Fact]
        public void IslandPutsTheSavedItemsOnTheGridAndTheHudShowsTheResources()
        {
            Game.BootReturningPlayer();

            var isoItems = Game.Get<IsoItemStateService>().IsoItems.ToList();
            var grid = Game.Get<GridMap>();
            var views = Game.Get<IsoItemViewControllerService>();
            // The funnel's landmark and obstacles; the subregion the first start added is open (no
            // cloud around it) and was taken off at load.
            Assert.Equal(new[] { "50", "401", "401" }, isoItems.Select(item => item.Id));
            // Each saved item must be the one the grid reports at its own origin and must have a
            // view controller.
            Assert.All(isoItems, item =>
            {
                Assert.Same(item, grid.IsoItemAt(item.Origin));
                Assert.NotNull(views.GetViewController(item));
            });
            // (40, 45) with size 2 is the free spot the placement tests use; (10, 10) must refuse
            // even a size-1 item.
            Assert.True(grid.CanPlace(new IntVector(40, 45), 2));
            Assert.False(grid.CanPlace(new IntVector(10, 10), 1));
            var hud = Game.Find<HudRoot>();
            Assert.Equal("500", hud.CoinsView.AmountText.text);
            Assert.Equal("50", hud.DiamondsView.AmountText.text);
            // The HUD shows plain numbers for coins and diamonds and current/max for energy.
            Assert.Equal("100/100", hud.EnergyView.AmountText.text);
        }

        [Fact]
        public void ShopShowsTheCardsOfEachTabAndABoughtBuildingIsPlacedForItsCoins()
        {
            Game.BootReturningPlayer();
            var shop = OpenShop();
            Assert.Equal(new[] { "DefaultShopCard iso.457.name" }, CardNames(shop));
            Game.Click(shop.DecorationsTab);
            Assert.Equal(new[] { "DefaultShopCard iso.101.name", "DefaultShopCard iso.103.name", "DefaultShopCard iso.1010.name" }, CardNames(shop));
            Game.Click(shop.SeasonalTab);
            Assert.Equal(new[] { "SeasonalShopCard iso.1001.name", "SeasonalShopCard iso.1002.name", "SeasonalShopCard iso.1003.name" }, CardNames(shop));
            Game.Click(shop.BuildingsTab);

            // Cards is indexed with the buildings tab selected, so card 0 is the one shown in the
            // first list. Its coins button puts the building into placement mode.
            Game.Click(((DefaultShopCard) Cards(shop)[0]).CoinsButton);
            var building = Game.Get<SelectedIsoItemProvider>().SelectedIsoItem;
            Assert.True(building.IsInPlacementMode);
            var placement = Game.Get<IslandContextMenuController>().SceneRoot.PlacementView;
            Assert.True(placement.gameObject.activeInHierarchy);
            building.TempPosition = new IntVector(33, 51);
            // The confirm command is built and run directly at (33, 51). Both the item state and
            // the coin amount are then checked to be unchanged.
            Game.Get<InjectionFactory>().Create<ConfirmPlacementIsoItemCommand>(building, null).Execute();
            // On the landmark: nothing happens.
            Assert.False(Game.Get<IsoItemStateService>().Contains(building));
            Assert.Equal(500, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
            building.TempPosition = new IntVector(40, 45);
            Game.Click(placement.ConfirmButton);

            Assert.True(Game.Get<IsoItemStateService>().Contains(building));
            // (41, 46) is one tile off the origin (40, 45), so the grid must return the building
            // for a tile inside its footprint, not only at its origin.
            Assert.Same(building, Game.Get<GridMap>().IsoItemAt(new IntVector(41, 46)));
            // Coins fall from 500 to 400, so this placement costs 100 coins.
            Assert.Equal(400, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
            var hud = Game.Find<HudRoot>();
            // The state already holds 400, but the HUD text is polled for up to 5 seconds because
            // it may update later.
            Game.Until(() => hud.CoinsView.AmountText.text == "400", 5f, "coins shown");

            // Built now.
            shop = OpenShop();
            Assert.Equal(new[] { "BuiltShopCard iso.457.name" }, CardNames(shop));
        }

        [Fact]
        public void PlacingWhatThePlayerCannotPayOpensTheOutOfCurrencyPopup()
        {
            Game.BootReturningPlayer();
            var shop = OpenShop();
            Game.Click(shop.DecorationsTab);
            // Coins go from 500 to 400 before the decoration is bought.
            Game.Get<IGameStateService>().Save(() => Game.Get<CurrencyStateService>().RemoveCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 100 }));
            // In the decorations tab the cards come in the order 101, 103, 1010, so index 1 is
            // item "103", which the next assert confirms.
            Game.Click(((DefaultShopCard) Cards(shop)[1]).CoinsButton);
            var decoration = Game.Get<SelectedIsoItemProvider>().SelectedIsoItem;
            Assert.Equal("103", decoration.Id);
            decoration.TempPosition = new IntVector(40, 45);
            Game.Click(Game.Get<IslandContextMenuController>().SceneRoot.PlacementView.ConfirmButton);

            Game.Await<Alsanor.Adv5.OutOfCurrency.OutOfCurrencyPopupRoot>(5f);
            Assert.False(Game.Get<IsoItemStateService>().Contains(decoration));
            // After the out-of-currency popup opens, the coins stay at 400 and the decoration is
            // not in the item state.
            Assert.Equal(400, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
        }

        private static List<string> CardNames(ShopPopupRoot shop)
        {
            Game.Until(() => shop.ShopListView.ScrollRect.enabled, 5f, "cards shown");
            // Each entry is the card's type name and its item text, for example "DefaultShopCard
            // iso.457.name". Cards also returns inactive cards, so only active ones are kept.
            return Cards(shop).Where(card => card.gameObject.activeInHierarchy).Select(card => card.GetType().Name + " " + card.ItemName.text).ToList();
        }

        private static ShopPopupRoot OpenShop()
        {
            Game.Click(Game.Find<IslandUIRoot>().ShopButton.Button);
            ShopPopupRoot shop = null;
            // The assignment inside the lambda keeps the most recently found root. The wait ends
            // only when the root exists, its content has at least one child and its ScrollRect is
            // enabled, within 10 seconds.
            Game.Until(() => (shop = Game.Find<ShopPopupRoot>()) != null && shop.ShopListView.ScrollRect.content.childCount > 0
                && shop.ShopListView.ScrollRect.enabled, 10f, "shop cards shown");
            // The tabs answer from the frame after the cards are shown.
            EngineLoop.Step();
            return shop;
        }

        private static List<ShopCard> Cards(ShopPopupRoot shop)
        {
            // Cards of a tab left are destroyed at the end of the frame.
            EngineLoop.Step();
            // Passing true includes inactive children, which is why CardNames filters for active
            // cards.
            return shop.ShopListView.ScrollRect.content.GetComponentsInChildren<ShopCard>(true).ToList();
        }
    }
}
