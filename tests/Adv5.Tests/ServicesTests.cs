/*
 * Boots the whole game to the login screen, then drives its services through Game.Get. The tests
 * cover saving and loading against a local and a server store, config parsing, energy timers,
 * currencies, purchases, tracking, error reports, video ads and rewards. Every test begins with
 * BootToLogin. Game-state changes go through IGameStateService.Save, and one test shows that
 * changes outside it throw. Coroutines run through Run, which pumps the game until they end and
 * rethrows their error, while EngineLoop.Run and RunLong advance time for timers. Static switches
 * on the purchase path are reset in finally blocks, so later tests see them off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Error;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.PurchaseFailed;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Assert = Xunit.Assert;
using PaymentValidation = Alsanor.Services.SBS.PaymentValidation;

namespace Adv5.Tests
{
    /// <summary>
    /// The game's services as BindDependenciesCommand binds them: saving and loading, configs,
    /// energy, currencies, purchases, tracking, error reports, video ads and rewards.
    /// </summary>
    public class ServicesTests
    {
        // ---- persistence and configs

        [Fact]
        public void GameStateSavedThroughTheSbsStoreReadsBack()
        {
            BootToLogin();
            // This store is the server copy, created through the injection factory so it gets the
            // game's bindings; LocalStore builds the local one.
            var store = Game.Get<InjectionFactory>().Create<SBSPersistenceStore>();
            var state = State(coins: 4321, modified: DateTime.UtcNow);

            Assert.True(Run(store.SaveGameState(state)));
            // Loading by the logged-in user's id returns a result whose Value holds the saved
            // coins.
            var read = Run(store.LoadGameState(UserId()));

            Assert.Equal(4321, read.Value.UserState.CurrencyState.Coins);
        }

        [Fact]
        public void EveryConfigParsesIntoItsService()
        {
            BootToLogin();

            // The expected counts and values are those of the configs this boot loads, so a config
            // change means changing these numbers.
            Assert.Equal("1.0.0", Game.Get<ConfigVersionService>().CurrentConfigVersion());
            Assert.Equal(10, Game.Get<ConstantsService>().EnergyConstantsConfig.EnergyPerScene);
            Assert.True(Game.Get<IsoItemConfigService>().GetConfig("457").HasValue);
            Assert.NotEmpty(Game.Get<CDNConfigService>().BaseUrls());
            Assert.NotEmpty(Game.Get<ObstacleRewardConfigService>().GetRewards("401"));
            Assert.NotEmpty(Game.Get<MaterialConfigService>().GetConfigsByRarity(Rarity.Common));
            Assert.Equal(3, Game.Get<CharacterConfigService>().Configs.Count());
            Assert.Equal(3, Game.Get<RegionConfigService>().Configs.Count());
            Assert.True(Game.Get<ChapterConfigService>().HasChapterConfig(1));
            Assert.Equal(8, Game.Get<SceneConfigService>().Configs.Count());
            Assert.Equal(6, Game.Get<SceneDifficultyConfigService>().Configs.Count());
            Assert.NotEmpty(Game.Get<SceneScoringConfigService>().Configs);
            Assert.Equal(3, Game.Get<SceneChestConfigService>().RarityDropTable.Count);
            Assert.Equal(2, Game.Get<SeasonalConfigService>().Configs.Count());
            Assert.NotEmpty(Game.Get<StarBoxConfigService>().GetStarBoxDropTableForCard(BoxType.StarBox, 0));
            Assert.Equal(4, Game.Get<StoreProductConfigService>().Configs.Count());
            Assert.Equal(3, Game.Get<EnergyOfferConfigService>().Configs.Count());
            Assert.Single(Game.Get<SaleConfigService>().Configs);
            Assert.NotEmpty(Game.Get<PhotobookConfigService>().FirstPhotos);
            Assert.True(Game.Get<LandmarkMigrationConfigService>().FlowersToAdd(int.MaxValue, null) > 0);
            // default_game_state: the new player's state the SBS store handed out.
            Assert.Equal(500, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
        }

        // ---- save and load

        [Fact]
        public void SaveWritesLocallyAndToTheServerAfterItsDelay()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var currency = Game.Get<CurrencyStateService>();

            // Save applies the change and stores the state, but the server copy is written later.
            // Right after the call, the server does not yet hold 500 + 7.
            gameState.Save(() => currency.AddCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 7 }));
            Assert.NotEqual(507, ServerCoins());

            // Sixteen seconds of engine loop cover that delay, after which both the local and
            // server copies hold 507.
            EngineLoop.Run(16f);
            Assert.Equal(507, LocalCoins());
            Assert.Equal(507, ServerCoins());

            gameState.Save(() => currency.AddCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 1 }));
            // ForceSaveGameState writes at once. Game.Until allows 5 seconds for it, and its true
            // result comes with 508 in both copies.
            var saved = gameState.ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 5f, "force save");
            Assert.True(saved.Result);
            Assert.Equal(508, LocalCoins());
            Assert.Equal(508, ServerCoins());
        }

        [Fact]
        public void OnLoadTheNewerCopyWins()
        {
            BootToLogin();
            // A forced save first puts the current state on the server. A local copy with 1234
            // coins, dated one hour ahead, is then written on top.
            var saved = Game.Get<IGameStateService>().ForceSaveGameState();
            Game.Until(() => saved.IsCompleted, 5f, "force save");
            Run(LocalStore().SaveGameState(State(coins: 1234, modified: DateTime.UtcNow.AddHours(1))));

            // After the reboot the newer local copy's 1234 coins win over the server's 500.
            Game.Boot(true);
            Game.Await<LoginRoot>();

            Assert.Equal(1234, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
        }

        [Fact]
        public void OnLoadTheServerCopyWinsWhenNotOlderOrWithoutLocalCopy()
        {
            BootToLogin();
            var proxy = Game.Get<IPersistenceStoreProxy>();
            var local = LocalStore();
            var server = Game.Get<InjectionFactory>().Create<SBSPersistenceStore>();
            var time = DateTime.UtcNow.AddDays(-1);

            // Right after the server copy is set to 2 coins, the proxy returns 2.
            Run(server.SaveGameState(State(coins: 2, modified: time)));
            Assert.Equal(2, Run(proxy.LoadGameState(UserId())).Value.UserState.CurrencyState.Coins);

            // With equal timestamps on both copies, the proxy still returns the server's 2 coins.
            Run(local.SaveGameState(State(coins: 1, modified: time)));
            Assert.Equal(2, Run(proxy.LoadGameState(UserId())).Value.UserState.CurrencyState.Coins);

            // A local copy one minute older loses as well.
            Run(local.SaveGameState(State(coins: 1, modified: time.AddMinutes(-1))));
            Assert.Equal(2, Run(proxy.LoadGameState(UserId())).Value.UserState.CurrencyState.Coins);
        }

        [Fact]
        public void SavingOffWritesNothing()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var currency = Game.Get<CurrencyStateService>();
            var before = ServerCoins();

            // After StopSerialising, the change and the forced save are still requested, yet the
            // forced save ends false and the server amount stays as read before.
            gameState.StopSerialising();
            gameState.Save(() => currency.AddCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 9 }));
            var saved = gameState.ForceSaveGameState();
            // Sixteen seconds outlast the delay seen in
            // SaveWritesLocallyAndToTheServerAfterItsDelay, so a delayed server write would have
            // shown up.
            EngineLoop.Run(16f);

            Assert.False(saved.Result);
            Assert.Equal(before, ServerCoins());
        }

        [Fact]
        public void MigrateGameStateCommandMigratesAnOldState()
        {
            BootToLogin();
            // The JSON sets no migration version. After the command, the same object is at version
            // 6 and has a current photobook photo.
            var old = State(coins: 0, modified: DateTime.UtcNow);

            Game.Get<InjectionFactory>().Create<MigrateGameStateCommand>(old).Execute();

            Assert.Equal(6, old.MetaState.MigrationVersion);
            Assert.Equal("virginia_1", old.UserState.PhotobookState.CurrentPhotoId);
        }

        [Fact]
        public void MigrationLeavesAStateFromANewerClientAlone()
        {
            BootToLogin();
            var newer = State(coins: 0, modified: DateTime.UtcNow);
            // Version 7 is above the 6 the command migrates to, so both the version and the
            // photobook are left untouched.
            newer.MetaState.MigrationVersion = 7;

            Game.Get<InjectionFactory>().Create<MigrateGameStateCommand>(newer).Execute();

            Assert.Equal(7, newer.MetaState.MigrationVersion);
            Assert.True(string.IsNullOrEmpty(newer.UserState.PhotobookState.CurrentPhotoId));
        }

        // ---- energy

        [Fact]
        public void EnergyIsSpentForASceneRefillsOverTimeAndIsDiscounted()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var energy = Game.Get<EnergyStateService>();

            // Energy starts at 100 and a scene costs 10, leaving 90.
            gameState.Save(() => energy.ConsumeEnergyForScene());
            Assert.Equal(90, energy.EnergyState.CurrentEnergy);

            // After 121 seconds exactly one point is back, which fits one point per 120 seconds.
            EngineLoop.Run(121f);
            Assert.Equal(91, energy.EnergyState.CurrentEnergy);

            // The discount cuts the cost from 10 to 5, so the next scene takes energy from 91 to
            // 86.
            gameState.Save(() => energy.SetScenesDiscounted());
            Assert.Equal(5, energy.GetEnergyPerScene());
            gameState.Save(() => energy.ConsumeEnergyForScene());
            Assert.Equal(86, energy.EnergyState.CurrentEnergy);

            // Thirty-one minutes later the discount has expired and the cost is 10 again.
            RunLong(31 * 60f);
            Assert.False(energy.AreScenesDiscounted());
            Assert.Equal(10, energy.GetEnergyPerScene());
        }

        [Fact]
        public void EnergyRefillCatchesUpAndStopsAtTheMaximum()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var energy = Game.Get<EnergyStateService>();
            gameState.Save(() =>
            {
                energy.ConsumeEnergyForScene();
                energy.ConsumeEnergyForScene();
            });
            Assert.Equal(80, energy.EnergyState.CurrentEnergy);

            // 370 seconds hold three whole 120-second periods, so energy rises from 80 to 83.
            RunLong(3 * 120f + 10f);
            Assert.Equal(83, energy.EnergyState.CurrentEnergy);

            // Another 3600 seconds would add 30 points, but refill stops at 100, and a full bar
            // reports no refill time left.
            RunLong(30 * 120f);
            Assert.Equal(100, energy.EnergyState.CurrentEnergy);
            Assert.Equal(TimeSpan.Zero, energy.GetRefillTimeLeft());
        }

        [Fact]
        public void EnergyDiscountsUpToTheDailyCap()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var energy = Game.Get<EnergyStateService>();

            // The constants' cap is 2 a day.
            Assert.True(energy.IsDiscountAvailable());
            gameState.Save(() => energy.SetScenesDiscounted());
            // One discount still leaves the second of the two allowed per day.
            Assert.True(energy.IsDiscountAvailable());
            RunLong(31 * 60f);
            // The first discount has expired by now, and this second one reaches the cap.
            gameState.Save(() => energy.SetScenesDiscounted());
            Assert.False(energy.IsDiscountAvailable());

            // A day and 31 more minutes later, a discount is available again.
            RunLong(24 * 3600f + 31 * 60f);
            Assert.True(energy.IsDiscountAvailable());
        }

        // ---- currencies and inventory

        [Fact]
        public void CurrenciesAndInventoryChange()
        {
            BootToLogin();
            var gameState = Game.Get<IGameStateService>();
            var currency = Game.Get<CurrencyStateService>();
            var inventory = Game.Get<InventoryStateService>();
            var isoItems = Game.Get<IsoItemStateService>();
            // The player starts with 50 diamonds, so a cost of 70 is 20 short.
            var cost = new CostConfig { CurrencyType = CurrencyType.Diamonds, Amount = 70 };

            Assert.False(currency.CanBuy(cost));
            Assert.Equal(20, currency.GetMissingCurrency(cost).Amount);
            // Adding the missing 20 makes 70, enough to buy, and paying the cost leaves 0.
            gameState.Save(() => currency.AddCurrency(new CostConfig { CurrencyType = CurrencyType.Diamonds, Amount = 20 }));
            Assert.True(currency.CanBuy(cost));
            gameState.Save(() => currency.RemoveCurrency(cost));
            Assert.Equal(0, currency.GetUsersAmountOfType(CurrencyType.Diamonds));

            IsoItemState item = null;
            gameState.Save(() =>
            {
                // The iso item is created from config 102 at IntVector.Zero and added to the
                // inventory within the same Save.
                item = isoItems.CreateIsoItemFromConfig(Game.Get<IsoItemConfigService>().GetConfig("102").Value, IntVector.Zero);
                inventory.AddItem(item);
            });
            Assert.True(inventory.ContainsIsoItemId("102"));
            gameState.Save(() => inventory.Remove(item));
            Assert.False(inventory.ContainsIsoItemId("102"));
        }

        [Fact]
        public void CurrencyChangesOutsideASaveAreRefused()
        {
            BootToLogin();
            var currency = Game.Get<CurrencyStateService>();

            // Outside a Save the change throws, and the coins stay at the starting 500.
            Assert.ThrowsAny<Exception>(() => currency.AddCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 1 }));
            Assert.Equal(500, currency.GetUsersAmountOfType(CurrencyType.Coins));
        }

        [Fact]
        public void FreeThingsCanAlwaysBeBought()
        {
            BootToLogin();
            var currency = Game.Get<CurrencyStateService>();

            Assert.True(currency.CanBuy(CostConfig.Empty));
            // Missing currency is the cost minus the amount owned, so a cost of 100 against 500
            // coins gives -400.
            Assert.Equal(-400, currency.GetMissingCurrency(new CostConfig { CurrencyType = CurrencyType.Coins, Amount = 100 }).Amount);
        }

        // ---- in-app purchase

        [Fact]
        public void AnUnpaidPurchaseGrantsNothingAndShowsTheFailure()
        {
            BootToLogin();
            var iap = Game.Get<InAppPurchasingService>();
            Assert.True(Run(iap.AwaitServiceInitialized()));
            var product = iap.GetActiveProducts(StoreCategory.Coins).Single();
            Assert.Equal("coins.tier1", product.Config.Id);

            // With CompletePurchasesForTest off, buying returns false, grants nothing, leaves the
            // player a non-buyer, and a purchase-failed popup opens within 5 seconds.
            Assert.False(Run(iap.BuyStoreProduct(product)));

            Assert.Equal(500, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
            Assert.False(Game.Get<PaymentStateService>().IsBuyer());
            Game.Await<PurchaseFailedPopupRoot>(5f);
        }

        [Fact]
        public void APurchaseTheServerDoesNotValidateGrantsNothing()
        {
            BootToLogin();
            var iap = Game.Get<InAppPurchasingService>();
            Assert.True(Run(iap.AwaitServiceInitialized()));
            var product = iap.GetActiveProducts(StoreCategory.Coins).Single();
            // Here the store completes the purchase, but AnswerPaid is still false, so the
            // purchase is not validated and nothing is granted.
            StandInStore.CompletePurchasesForTest = true;
            try
            {
                Assert.False(Run(iap.BuyStoreProduct(product)));
            }
            finally
            {
                // The switch is reset even when the assert throws, so later tests start with it
                // off.
                StandInStore.CompletePurchasesForTest = false;
            }

            Assert.Equal(500, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
            Assert.False(Game.Get<PaymentStateService>().IsBuyer());
        }

        [Fact]
        public void APaidPurchaseGrantsItsRewards()
        {
            BootToLogin();
            var iap = Game.Get<InAppPurchasingService>();
            Assert.True(Run(iap.AwaitServiceInitialized()));
            var product = iap.GetActiveProducts(StoreCategory.Coins).Single();
            StandInStore.CompletePurchasesForTest = true;
            // With both switches on, the store completes the purchase and validation answers paid.
            PaymentValidation.AnswerPaid = true;
            try
            {
                Assert.True(Run(iap.BuyStoreProduct(product)));
            }
            finally
            {
                StandInStore.CompletePurchasesForTest = false;
                PaymentValidation.AnswerPaid = false;
            }

            // The 1000 coins from coins.tier1 join the starting 500, and the player becomes a
            // buyer.
            Assert.Equal(1500, Game.Get<CurrencyStateService>().GetUsersAmountOfType(CurrencyType.Coins));
            Assert.True(Game.Get<PaymentStateService>().IsBuyer());
            // One engine step is enough for the granted coins to reach the local store.
            EngineLoop.Step();
            Assert.Equal(1500, LocalCoins());
        }

        // ---- tracking and error analytics

        [Fact]
        public void AFunnelStepIsTrackedOnce()
        {
            BootToLogin();
            var tracking = Game.Get<ITrackingService>();

            // The same funnel step is tracked twice in a row, and only one /funnel line may appear
            // in the log.
            var log = Capture(() =>
            {
                tracking.TrackFunnel(FunnelTrackingStep.JournalContinue);
                tracking.TrackFunnel(FunnelTrackingStep.JournalContinue);
            });

            Assert.Single(log, line => line.StartsWith("[Tracking] /funnel") && line.Contains(FunnelTrackingStep.JournalContinue.GetStepDescription()));
        }

        [Fact]
        public void AFunnelStepStaysTrackedAfterARestart()
        {
            BootToLogin();
            Game.Get<ITrackingService>().TrackFunnel(FunnelTrackingStep.JournalContinue);
            // The tracked step survives the reboot, so tracking it again logs no /funnel line.
            Game.Boot(true);
            Game.Await<LoginRoot>();

            var log = Capture(() => Game.Get<ITrackingService>().TrackFunnel(FunnelTrackingStep.JournalContinue));

            Assert.DoesNotContain(log, line => line.StartsWith("[Tracking] /funnel"));
        }

        [Fact]
        public void AnExceptionIsReportedToTheServer()
        {
            BootToLogin();

            var log = Capture(() =>
            {
                // Throw fails on its second step, inside the running coroutine. The game then
                // shows an ErrorPopup and logs a Fatal report carrying the message.
                Throw().StartAndCatch();
                Game.Await<ErrorPopup>(5f);
            });

            Assert.Contains(log, line => line.StartsWith("[ErrorAnalytics] Fatal:") && line.Contains("svctests failure"));
        }

        // ---- video ads

        [Fact]
        public void ARewardedAdIsRequestedAndShown()
        {
            BootToLogin();
            var ads = Game.Get<IVideoAdsService>();

            // Showing the landmark ad reports Success, and right afterwards that ad unit has no ad
            // available.
            Assert.Equal(VideoAdResult.Success, Run(ads.Show(VideoAdsConstants.LandmarkAdUnitId)));
            Assert.False(ads.IsAdAvailable(VideoAdsConstants.LandmarkAdUnitId));
        }

        // ---- rewards

        [Fact]
        public void RewardControllersClaimTheirRewards()
        {
            BootToLogin();
            // The rewards of sale.welcome.tier5 become two currency controllers and one iso item
            // controller, in that order.
            var rewards = Game.Get<StoreProductConfigService>().GetConfig("sale.welcome.tier5").Value.Rewards;
            var controllers = Game.Get<RewardControllerFactory>().Create(rewards);
            var currency = Game.Get<CurrencyStateService>();

            Game.Get<IGameStateService>().Save(() =>
            {
                foreach (var controller in controllers)
                {
                    controller.Claim();
                }
            });

            Assert.Equal(new[] { typeof(CurrencyRewardController), typeof(CurrencyRewardController), typeof(IsoItemRewardController) },
                controllers.Select(controller => controller.GetType()));
            // Diamonds rise from 50 to 150 and coins from 500 to 5500, and iso item 103 lands in
            // the inventory.
            Assert.Equal(150, currency.GetUsersAmountOfType(CurrencyType.Diamonds));
            Assert.Equal(5500, currency.GetUsersAmountOfType(CurrencyType.Coins));
            Assert.True(Game.Get<InventoryStateService>().ContainsIsoItemId("103"));
        }

        [Fact]
        public void EnergyAndCardRewardsClaimAndInvalidOnesAreRefused()
        {
            BootToLogin();
            var factory = Game.Get<RewardControllerFactory>();
            var energy = factory.Create(new RewardConfig { Type = RewardType.Energyrefill, Id = "energy.tier5", Amount = 1 });
            var card = factory.Create(new RewardConfig { Type = RewardType.Charactercard, Id = "card", Amount = 1 });
            var photobook = Game.Get<PhotobookStateService>();

            Game.Get<IGameStateService>().Save(() =>
            {
                energy.Claim();
                card.Claim();
            });

            // After the energy refill claim, energy reads 200, above the 100 at which the timer
            // refill stops.
            Assert.Equal(200, Game.Get<EnergyStateService>().EnergyState.CurrentEnergy);
            Assert.Equal(1, photobook.CollectedCards);
            // The factory refuses a RewardType.Next config with ArgumentException instead of
            // returning a controller.
            Assert.Throws<ArgumentException>(() => factory.Create(new RewardConfig { Type = RewardType.Next, Id = "next" }));
        }

        // ---- helpers

        private static void BootToLogin()
        {
            Game.Boot();
            // Waiting for the login screen comes before any service or user id is read.
            Game.Await<LoginRoot>();
        }

        private static T Run<T>(IEnumerator<T> enumerator, float seconds = 60f)
        {
            var future = enumerator.StartAndCatch();
            // Game.Until pumps the game until the coroutine completes, with seconds (60 by
            // default) as its limit.
            Game.Until(() => future.IsCompleted, seconds, "coroutine");
            // A failed coroutine keeps its exception in future.Error, and rethrowing it here fails
            // the calling test with the real cause.
            if (future.Error != null)
            {
                throw future.Error;
            }

            return future.Result;
        }

        /// <summary>
        /// Runs game time in one-second frames, for the timers counted in minutes and days.
        /// </summary>
        private static void RunLong(float seconds)
        {
            var frameTime = EngineLoop.FrameTime;
            // Frames are one second long, and the previous frame time is restored even if the run
            // throws, so other tests keep theirs.
            EngineLoop.FrameTime = 1f;
            try
            {
                EngineLoop.Run(seconds);
            }
            finally
            {
                EngineLoop.FrameTime = frameTime;
            }
        }

        private static List<string> Capture(Action action)
        {
            var lines = new List<string>();
            // Only the message text is kept, and the handler is removed in finally so later log
            // output never lands in this list.
            Application.LogCallback callback = (message, stackTrace, type) => lines.Add(message);
            Application.logMessageReceived += callback;
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= callback;
            }

            return lines;
        }

        private static IEnumerator Throw()
        {
            // The first yield makes the throw happen on a later coroutine step rather than when
            // the coroutine starts.
            yield return null;
            throw new InvalidOperationException("svctests failure");
        }

        private static GameState State(int coins, DateTime modified)
        {
            // Only coins are given, and LastModified is set afterwards so the load tests can order
            // local and server copies by time.
            var state = JsonConvert.DeserializeObject<GameState>("{\"user\": {\"currency\": {\"coins\": " + coins + "}}}");
            state.MetaState.LastModified = modified;
            return state;
        }

        private static string UserId()
        {
            // The logged-in user's id is the key under which both stores save and load.
            return Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
        }

        private static IPersistenceStore LocalStore()
        {
            var store = Game.Get<InjectionFactory>().Create<LocalPersistenceStore>();
            // Init is called on every local store before it is used.
            store.Init();
            return store;
        }

        private static int LocalCoins()
        {
            // A new local store on each call reads what was last written, not any in-memory state.
            return Run(LocalStore().LoadGameState(UserId())).Value.UserState.CurrencyState.Coins;
        }

        private static int ServerCoins()
        {
            // A new server store on each call returns what the server holds at that moment.
            var store = Game.Get<InjectionFactory>().Create<SBSPersistenceStore>();
            return Run(store.LoadGameState(UserId())).Value.UserState.CurrencyState.Coins;
        }
    }
}
