/*
 * Runs the hidden-object item filter, both through the three HOItemFilterTest harness components
 * and directly through HiddenObjectItemFilter.CurrentItems, on scenes built from bare GameObjects.
 * Item and Blocker place objects along the x axis with a sprite renderer and a 2D box collider, so
 * items 0.5 apart overlap and items 3 apart do not. Config turns difficulty/amount pairs into a
 * SceneDifficultyConfig. Run starts the filter as a future and steps EngineLoop until it
 * completes, so each test can check the picked items or the error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Testing;
using Alsanor.Coroutines;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Adv5.Tests
{
    public class ItemFilterHarnessTests
    {
        // The three harnesses run the same Start (filter, then log); one test covers each of them.
        [Theory]
        [InlineData(typeof(HOItemFilterAmountTest))]
        [InlineData(typeof(HOItemFilterOrderedTest))]
        [InlineData(typeof(HOItemFilterUnorderedTest))]
        public void HarnessLogsTheItemsPickedForTheConfiguredAmounts(Type harnessType)
        {
            EngineLoop.Reset();
            var root = new GameObject("Scene_Root");
            Item(root, "easy_a", 1, 0f);
            Item(root, "easy_b", 1, 3f);
            Item(root, "easy_c", 1, 6f);
            // At x = 6.5, the 1x1 default box of "hard" overlaps the box of "easy_c" at x = 6. The
            // other items are at least 3 apart.
            Item(root, "hard", 2, 6.5f);
            var expert = Item(root, "expert", 3, 10f);
            // The harness type comes from the test data and is created at runtime, then cast to
            // the shared base so its amount list can be set.
            var harness = (HOItemFilterTest) new GameObject("Harness").AddComponent(harnessType);
            // The amounts ask for two items of difficulty 1, one of difficulty 2, and none of
            // difficulties 0 or 3.
            harness.ItemAmountAtDifficultyList = new List<HOItemFilterTest.ItemAmountAtDifficulty>
            {
                Amount(0, 0), Amount(1, 2), Amount(2, 1), Amount(3, 0)
            };
            var log = new List<string>();
            // Every log message is captured. The handler is removed in the finally block so that
            // later tests do not keep adding to this list.
            Application.LogCallback capture = (message, stack, type) => log.Add(message);
            Application.logMessageReceived += capture;
            try
            {
                // Waits for three "> " lines for up to 5 seconds. On timeout, the whole log
                // becomes the assert message.
                Assert.True(EngineLoop.RunUntil(() => log.Count(l => l.StartsWith("> ")) == 3, 5f), string.Join("\n", log));
            }
            finally
            {
                Application.logMessageReceived -= capture;
            }

            // The hard item is picked first and takes the overlapping easy_c out of the pool; the
            // amount-0 difficulty is hidden; the log lists easiest first.
            var picks = log.SkipWhile(l => l != "output: ").Skip(1).Where(l => l.StartsWith("> ")).ToList();
            // The two easy picks are compared after sorting, so their order does not matter.
            Assert.Equal(new[] { "> easy_a", "> easy_b" }, picks.Take(2).OrderBy(p => p, StringComparer.Ordinal));
            Assert.Equal("> hard", picks[2]);
            // "expert" has difficulty 3, which is asked for 0 times, so its object must end up
            // inactive.
            Assert.False(expert.gameObject.activeSelf);
        }

        [Fact]
        public void OnlyAVisibleBlockerDrawnAboveAnItemCoversIt()
        {
            EngineLoop.Reset();
            var root = new GameObject("Scene_Root");
            var covered = Item(root, "covered", 1, 0f);
            var under = Item(root, "under", 1, 3f);
            var later = Item(root, "later", 1, 6f);
            // "covered" gets a blocker visible from 0 stars drawn above it (order 5). "under" gets
            // one drawn below it (order -5). "later" gets one drawn above it but visible only from
            // 4 stars, while the scene has 3.
            var blockers = new List<HiddenObjectBlockerItem>
            {
                Blocker(root, covered, 0, 5), Blocker(root, under, 0, -5), Blocker(root, later, 4, 5)
            };
            var scene = new SceneState();
            // The core Assert is written out in full because Assert is aliased to xUnit's in this
            // file. Stars is set between its StartWrite and FinishWrite calls.
            Alsanor.Adv5.Core.Assert.StartWrite();
            scene.Stars = 3;
            Alsanor.Adv5.Core.Assert.FinishWrite();

            // Two difficulty-1 items are asked for, and only "covered" has a blocker that both
            // shows and is drawn above it, so "under" and "later" are returned.
            var picks = Run(new HiddenObjectItemFilter(new List<HiddenObjectSceneItem> { covered, under, later }, blockers, scene, Config(0, Amount(0, 0), Amount(1, 2))));

            Assert.Null(picks.Error);
            Assert.Equal(new[] { under, later }, picks.Result);
        }

        [Fact]
        public void EmptiedPoolFallsBackToAnOverlappedItemAndThrowsWhenNoneIsLeft()
        {
            EngineLoop.Reset();
            var root = new GameObject("Scene_Root");
            var overlapped = Item(root, "overlapped", 1, 0f);
            var free = Item(root, "free", 1, 3f);
            // "hard" at x = 0.5 overlaps "overlapped" at 0, while "free" at 3 overlaps nothing.
            var hard = Item(root, "hard", 2, 0.5f);
            var items = new List<HiddenObjectSceneItem> { overlapped, free, hard };
            var blockers = new List<HiddenObjectBlockerItem>();

            var picks = Run(new HiddenObjectItemFilter(items, blockers, new SceneState(), Config(0, Amount(0, 0), Amount(1, 2), Amount(2, 1))));
            // Same items, but three difficulty-1 items are asked for while only two exist.
            var tooMany = Run(new HiddenObjectItemFilter(items, blockers, new SceneState(), Config(0, Amount(0, 0), Amount(1, 3), Amount(2, 1))));

            // The free item comes first, then the overlapped one as the fallback for the second
            // difficulty-1 slot, then "hard".
            Assert.Equal(new[] { free, overlapped, hard }, picks.Result);
            Assert.Contains("[No More Items]", tooMany.Error.Message);
        }

        [Fact]
        public void TestModePicksUpToTenItemsOfTheStarDifficultyWithFiveStarsAsFour()
        {
            EngineLoop.Reset();
            var root = new GameObject("Scene_Root");
            var first = Item(root, "first", 4, 0f);
            var second = Item(root, "second", 4, 3f);
            var easy = Item(root, "easy", 1, 6f);
            SceneTestingUtil.ToggleTestMode(true);
            try
            {
                var picks = Run(new HiddenObjectItemFilter(new List<HiddenObjectSceneItem> { first, second, easy },
                    new List<HiddenObjectBlockerItem>(), new SceneState(), Config(5, Amount(1, 1), Amount(4, 1))));

                Assert.Null(picks.Error);
                Assert.Equal(new[] { first, second }, picks.Result);
            }
            finally
            {
                // Test mode is switched off in finally so other tests do not run in it, even when
                // an assert fails.
                SceneTestingUtil.ToggleTestMode(false);
            }
        }

        private static Future<List<HiddenObjectSceneItem>> Run(HiddenObjectItemFilter filter)
        {
            // The future is returned even when the filter fails, so callers check Error or Result
            // themselves.
            var future = filter.CurrentItems(false).Start();
            Assert.True(EngineLoop.RunUntil(() => future.IsCompleted, 5f));
            return future;
        }

        private static HiddenObjectSceneItem Item(GameObject root, string name, int difficulty, float x)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform);
            go.transform.position = new Vector3(x, 0f, 0f);
            var item = go.AddComponent<HiddenObjectSceneItem>();
            item.Difficulty = difficulty;
            // The item's Item points at its own GameObject. Its collider is a BoxCollider2D with
            // the default size, centred on the object's x position.
            item.Item = go;
            go.AddComponent<SpriteRenderer>();
            item.Collider = go.AddComponent<BoxCollider2D>();
            return item;
        }

        private static HiddenObjectBlockerItem Blocker(GameObject root, SceneItem over, int visibleFromStars, int sortingOrder)
        {
            var go = new GameObject("blocker_" + over.name);
            go.transform.SetParent(root.transform);
            // The blocker is placed at the item's position, so their boxes coincide. The sorting
            // order is set on the blocker's renderer, while the item's renderer keeps the default
            // order of 0.
            go.transform.position = over.transform.position;
            var blocker = go.AddComponent<HiddenObjectBlockerItem>();
            blocker.VisibleFromStars = visibleFromStars;
            blocker.Item = go;
            go.AddComponent<SpriteRenderer>().sortingOrder = sortingOrder;
            blocker.Collider = go.AddComponent<BoxCollider2D>();
            return blocker;
        }

        private static SceneDifficultyConfig Config(int stars, params HOItemFilterTest.ItemAmountAtDifficulty[] amounts)
        {
            // Each pair is added to the config's ItemAmountAtDifficulty as a difficulty key and an
            // amount value, in the order given.
            var config = new SceneDifficultyConfig { Stars = stars, Difficulty = new SceneDifficultyConfig.DifficultyConfig() };
            foreach (var amount in amounts)
            {
                config.Difficulty.ItemAmountAtDifficulty.Add(amount.difficulty, amount.amount);
            }

            return config;
        }

        private static HOItemFilterTest.ItemAmountAtDifficulty Amount(int difficulty, int amount)
        {
            // The harness's nested amount type is reused so that the same values feed both the
            // harness components and Config.
            return new HOItemFilterTest.ItemAmountAtDifficulty { difficulty = difficulty, amount = amount };
        }
    }
}
