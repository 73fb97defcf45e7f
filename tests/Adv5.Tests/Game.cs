using System;
using System.IO;
using System.Linq;
using Adv5.Start;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Adv5.Tests
{
    /// <summary>
    /// Starts the game the way the start program does, on a fresh machine (its own persistent data
    /// folder), and drives the player loop.
    /// </summary>
    public static class Game
    {
        static Game()
        {
            // ADV5_TEST_LOG names a file that gets the game's log, to read when a test fails.
            string logFile = Environment.GetEnvironmentVariable("ADV5_TEST_LOG");
            if (logFile != null)
            {
                Application.logMessageReceived += (message, stackTrace, type) =>
                    File.AppendAllText(logFile, "[" + type + "] " + message + (type == LogType.Exception ? "\n" + stackTrace : "") + "\n");
            }
        }

        public static string NewPersistentDataPath()
        {
            string path = Path.Combine(Path.GetTempPath(), "adv5-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            Application.persistentDataPath = path;
            return path;
        }

        /// <summary>
        /// Runs the action with the data folder a copy of data/ that edit has changed first; the copy
        /// goes afterwards.
        /// </summary>
        public static void WithDataCopy(Action<string> edit, Action action)
        {
            string dataRoot = Application.DataRoot;
            string copy = Path.Combine(Path.GetTempPath(), "adv5-tests", "data-" + Guid.NewGuid().ToString("N"));
            foreach (var file in Directory.GetFiles(dataRoot, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(dataRoot, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            edit(copy);
            Application.DataRoot = copy;
            try
            {
                action();
            }
            finally
            {
                Application.DataRoot = dataRoot;
                Directory.Delete(copy, true);
            }
        }

        /// <summary>
        /// A new player on a fresh machine, or, with keepData, the same player starting again.
        /// </summary>
        public static void Boot(bool keepData = false)
        {
            // The program ends before it starts again: its error handler stops listening to the log.
            GlobalErrorHandler.Instance.Dispose();
            EngineLoop.Reset();
            if (!keepData)
            {
                NewPersistentDataPath();
            }

            GameStart.Boot();
        }

        /// <summary>
        /// A player who has played before: a new player's game, saved with the tutorial behind it,
        /// started again; ends on the island with the loading screen hidden.
        /// </summary>
        public static void BootReturningPlayer()
        {
            Boot();
            Click(Await<LoginRoot>().PlayButton);
            Await<FunnelCaptionsRoot>();
            var tutorial = Get<TutorialStateService>();
            var gameState = Get<IGameStateService>();
            // The funnel keeps saving off until it ends.
            gameState.ResumeSerialising();
            gameState.Save(() => tutorial.UpdateStep(null));
            var saved = gameState.ForceSaveGameState();
            Until(() => saved.IsCompleted, 30f, "save");
            Boot(true);
            Click(Await<LoginRoot>().PlayButton);
            AwaitIsland();
            // The island loads its other scenes (the scene browser, popups) after it shows.
            var island = Find<IslandRoot>();
            Until(() => island.GetDeferredSubScenes().All(Get<SceneLoader>().HasRootLoaded), 60f, "island scenes");
        }

        /// <summary>
        /// Waits for the island to show with the loading screen hidden.
        /// </summary>
        public static void AwaitIsland()
        {
            var loading = Find<LoadingRoot>();
            Until(() => Find<IslandRoot>() != null && !loading.Canvas.enabled, 120f, "island");
        }

        /// <summary>
        /// What the game's injector gives for the type.
        /// </summary>
        public static T Get<T>()
        {
            return StartBehaviour.Binder.GetInstance<T>();
        }

        public static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        public static T Await<T>(float seconds = 60f) where T : Object
        {
            T found = null;
            Until(() => (found = Find<T>()) != null, seconds, typeof(T).Name);
            return found;
        }

        public static void Until(Func<bool> condition, float seconds = 60f, string what = "condition")
        {
            if (!EngineLoop.RunUntil(condition, seconds))
            {
                throw new TimeoutException(what + " not reached in " + seconds + " game seconds");
            }
        }

        public static void Click(Button button)
        {
            button.onClick.Invoke();
            EngineLoop.Step();
        }
    }
}
