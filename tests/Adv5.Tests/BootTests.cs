/*
 * Drives whole boots of the game through the Game helper and checks them by the order of the lines
 * the game logs, by which scene roots exist afterwards and by which popups show. LogOf records the
 * log messages written while an action runs, and AssertInOrder checks that given step texts appear
 * in that order; most tests pair the two. The version tests edit supported_versions.json in a data
 * copy before booting. The hard-reload and error tests keep StartBehaviour.Binder from before and
 * wait for it to change, which marks a second start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Error;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.ForceUpdate;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using Alsanor.Coroutines;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;
using DontDestroyOnLoad = Alsanor.Adv5.Core.DontDestroyOnLoad;

namespace Adv5.Tests
{
    public class BootTests
    {
        /// <summary>
        /// The lines the game logs while the action runs.
        /// </summary>
        private static List<string> LogOf(Action action)
        {
            var lines = new List<string>();
            // Only the message text is kept; stack trace and log type are dropped, so every check
            // matches on message text alone.
            Application.LogCallback record = (message, stackTrace, type) => lines.Add(message);
            Application.logMessageReceived += record;
            // The handler comes off in finally, so an action or assertion that throws does not
            // leave the recorder attached for later tests.
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= record;
            }

            return lines;
        }

        /// <summary>
        /// Each step is logged after the one before it.
        /// </summary>
        private static void AssertInOrder(List<string> lines, params string[] steps)
        {
            // at is the index of the previous match; starting at -1 makes the first search begin
            // at index 0.
            int at = -1;
            foreach (var step in steps)
            {
                // Matches by suffix, so whatever precedes the step text in a line is ignored.
                // Other lines may sit between steps. Example: lines [a, x, b] with steps a then b
                // give a at 0, then a search from index 1 finds b at 2.
                int found = lines.FindIndex(at + 1, line => line.EndsWith(step));
                // found > at also fails the not-found result of -1.
                Assert.True(found > at, "'" + step + "' not logged after the step before it");
                at = found;
            }
        }

        [Fact]
        public void NewPlayerPlaysAsGuestIntoTheTutorial()
        {
            var log = LogOf(() =>
            {
                Game.Boot();
                var login = Game.Await<LoginRoot>();
                Game.Click(login.PlayButton);
                Game.Await<FunnelCaptionsRoot>();
            });
            // The new-player boot has authenticate between tracking and configs, and it stops at
            // login.
            AssertInOrder(log, "+++ bootstrap start", "init tracking", "authenticate", "load configs",
                "init version service", "load game state", "init asset bundle service", "show login");
            // The run ends at the funnel captions, and no bootstrap done line has been logged by
            // then.
            Assert.DoesNotContain(log, line => line.EndsWith("+++ bootstrap done"));
        }

        [Fact]
        public void ReturningPlayerReachesTheIsland()
        {
            var log = LogOf(Game.BootReturningPlayer);
            // More than one boot is logged, so only the lines from the last bootstrap start onward
            // are checked; earlier boots cannot satisfy the order. If no start line were found,
            // FindLastIndex gives -1 and Skip(-1) keeps every line.
            var secondBoot = log.Skip(log.FindLastIndex(line => line.EndsWith("+++ bootstrap start"))).ToList();
            // authenticate is not among the checked steps here, and the boot goes on past login to
            // load island and bootstrap done.
            AssertInOrder(secondBoot, "+++ bootstrap start", "init tracking", "load configs", "init version service",
                "load game state", "init asset bundle service", "show login", "load island", "+++ bootstrap done");
            Assert.NotNull(Game.Find<IslandRoot>());
            Assert.Null(Game.Find<FunnelCaptionsRoot>());
        }

        /// <summary>
        /// Runs the action with the data folder a copy of data/ whose supported versions have the
        /// given minimum and store versions; the client is 1.0.0.
        /// </summary>
        private static void WithSupportedVersions(string minVersion, string storeVersion, Action action)
        {
            Game.WithDataCopy(copy =>
            {
                string versions = Path.Combine(copy, "config", "supported_versions.json");
                // Plain text replacement: it only changes the file if it holds these exact
                // spellings with 1.0.0; otherwise the same text is written back.
                File.WriteAllText(versions, File.ReadAllText(versions)
                    .Replace("\"min_version\": \"1.0.0\"", "\"min_version\": \"" + minVersion + "\"")
                    .Replace("\"store_version\": \"1.0.0\"", "\"store_version\": \"" + storeVersion + "\""));
            }, action);
        }

        [Fact]
        public void AClientBelowTheMinimumVersionGetsOnlyTheUpdatePopup()
        {
            // A minimum of 2.0.0 is above the client's 1.0.0.
            WithSupportedVersions("2.0.0", "2.0.0", () =>
            {
                var log = LogOf(() =>
                {
                    Game.Boot();
                    var popup = Game.Await<UpdatePopupRoot>();
                    // After ten seconds of engine time the popup is still shown and has no close
                    // button, so the boot cannot get past it.
                    EngineLoop.Run(10f);
                    Assert.True(popup.gameObject.activeInHierarchy);
                    Assert.False(popup.CloseButton.gameObject.activeSelf);
                });
                Assert.Null(Game.Find<LoginRoot>());
                Assert.Contains(log, line => line.EndsWith("force update"));
                // Game state is never loaded, which shows the boot stops before that step.
                Assert.DoesNotContain(log, line => line.EndsWith("load game state"));
            });
        }

        [Fact]
        public void ANewerStoreVersionIsOfferedOnceAndTheStartGoesOnWhenClosed()
        {
            // The client meets the minimum, but the store offers a newer version: the popup
            // appears with a close button.
            WithSupportedVersions("1.0.0", "2.0.0", () =>
            {
                Game.Boot();
                var popup = Game.Await<UpdatePopupRoot>();
                Assert.True(popup.CloseButton.gameObject.activeSelf);
                Assert.Null(Game.Find<LoginRoot>());
                Game.Click(popup.CloseButton);
                Game.Await<LoginRoot>();
                Assert.Null(Game.Find<UpdatePopupRoot>());

                // The save is awaited before the second boot, so that boot starts from the state
                // saved after the popup was closed.
                var saved = Game.Get<IGameStateService>().ForceSaveGameState();
                Game.Until(() => saved.IsCompleted, 30f, "save");
                var log = LogOf(() =>
                {
                    Game.Boot(true);
                    Game.Await<LoginRoot>();
                });
                Assert.DoesNotContain(log, line => line.EndsWith("force update"));
            });
        }

        [Fact]
        public void AHardReloadTearsDownTheGameAndBootsItAgain()
        {
            Game.BootReturningPlayer();
            // Binder from the first start; a different value later marks the second start.
            var binder = StartBehaviour.Binder;
            // Objects kept across scene loads, all of which the reload must destroy.
            var kept = UnityEngine.Object.FindObjectsOfType<DontDestroyOnLoad>();
            Assert.NotEmpty(kept);
            var loading = Game.Get<LoadingController>().SceneRoot;

            // Back after more than a minute in the background.
            var lifeCycle = GameObject.Find("LifeCycle");
            // A pause, 61 seconds of engine time (just over a minute), then a resume, sent by name
            // to the LifeCycle object.
            lifeCycle.SendMessage("OnApplicationPause", true);
            EngineLoop.Run(61f);
            lifeCycle.SendMessage("OnApplicationPause", false);
            Game.Until(() => StartBehaviour.Binder != binder, 30f, "second start");
            Game.Await<LoginRoot>();

            // The hidden loading screen goes with the other kept objects.
            Assert.True(loading == null);
            Assert.All(kept, entity => Assert.True(entity == null));
            // The second start creates as many kept objects as the first did, and only one
            // StartBehaviour exists.
            Assert.Equal(kept.Length, UnityEngine.Object.FindObjectsOfType<DontDestroyOnLoad>().Length);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<StartBehaviour>());
        }

        /// <summary>
        /// Yields once, so the exception is thrown on a later frame from inside the running
        /// coroutine, not when it starts.
        /// </summary>
        private static IEnumerator Failing(string message)
        {
            yield return null;
            throw new InvalidOperationException(message);
        }

        [Fact]
        public void AnErrorInACoroutineIsReportedOnceAndShowsTheErrorPopup()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            var log = LogOf(() =>
            {
                Failing("first failure").StartAndCatch();
                // A second failure right after the first: exactly one fatal report is expected,
                // and it names the first.
                Failing("second failure").StartAndCatch();
                var popup = Game.Await<ErrorPopup>();
                EngineLoop.Run(1f);
                Assert.True(popup.gameObject.activeInHierarchy);
            });
            Assert.Single(log, line => line.StartsWith("[ErrorAnalytics] Fatal: "));
            Assert.Contains(log, line => line.StartsWith("[ErrorAnalytics] Fatal: ") && line.Contains("first failure"));
        }

        [Fact]
        public void OnlyLoggedExceptionsStopTheGameAndTheErrorPopupRestartsIt()
        {
            Game.Boot();
            Game.Await<LoginRoot>();
            // A plain error line is not an exception, so it must not bring up the error popup.
            Debug.LogError("an error line");
            EngineLoop.Run(1f);
            Assert.Null(Game.Find<ErrorPopup>());

            Failing("failure").StartAndCatch();
            var popup = Game.Await<ErrorPopup>();
            var binder = StartBehaviour.Binder;
            // The popup's button restarts the game: Binder changes, login shows again and the
            // popup is gone.
            Game.Click(popup.Button);
            Game.Until(() => StartBehaviour.Binder != binder, 30f, "second start");
            Game.Await<LoginRoot>();
            Assert.Null(Game.Find<ErrorPopup>());
        }
    }
}
