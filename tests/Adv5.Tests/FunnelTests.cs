using System;
using System.Linq;
using Alsanor.Adv5;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.FacebookConnect;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Core;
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
        public void TheFunnelResumesAtTheSavedChairsStepsAfterARestart()
        {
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
            // The chairs' flowers reach the next scene: its unlock popup follows.
            Game.Await<SceneUnlockPopupRoot>(30f);
        }

        /// <summary>
        /// The scene content the game's code needs from the level art of the scenes it loads.
        /// </summary>
        private static void FillSceneContent(Scene scene, LoadSceneMode mode)
        {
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
