/*
 * Chooses which hidden objects the player must find in a scene. It runs as a coroutine chain:
 * first it waits one physics step, then it drops and hides items above the allowed difficulty.
 * Next it removes items covered by visible blockers and picks a configured number of items per
 * difficulty while avoiding overlapping picks. Last, it sorts the picks by difficulty. The overlap
 * map built during picking is shared state, and the picking steps depend on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Testing;
using Alsanor.Coroutines;


namespace Alsanor.Adv5.HiddenObject {
    public class HiddenObjectItemFilter {
        private readonly List<HiddenObjectSceneItem> allItemsInScene;
        private readonly List<HiddenObjectBlockerItem> blockers;
        private readonly SceneDifficultyConfig difficultyConfig;
        private readonly SceneState scene;
        /// <summary>
        /// Built by FilterFindableItems on every run and read when a picked item's neighbours are
        /// pruned, so it must be filled before any selection happens.
        /// </summary>
        private Dictionary<HiddenObjectSceneItem, List<HiddenObjectSceneItem>> overlappingItems;

        public HiddenObjectItemFilter(List<HiddenObjectSceneItem> allItemsInScene, List<HiddenObjectBlockerItem> blockers, SceneState scene, SceneDifficultyConfig difficultyConfig) {
            this.scene = scene;
            this.allItemsInScene = allItemsInScene;
            this.blockers = blockers;
            this.difficultyConfig = difficultyConfig;
        }

        /// <summary>
        /// The fixed-update wait comes first because IsTouching reads Physics2D contacts, which
        /// only reflect collider positions after a physics step.
        /// </summary>
        public IEnumerator<List<HiddenObjectSceneItem>> CurrentItems(bool shuffle = true) {
            return WaitForPhysicsUpdate()
                .ContinueWith(() => FilterByDifficulty(allItemsInScene))
                .ContinueWith(filtered => HideRemainingItems(allItemsInScene, filtered))
                .ContinueWith(filtered => FilterCoveredItems(filtered))
                .ContinueWith(filtered => FilterFindableItems(filtered, shuffle))
                .ContinueWith(filtered => SortByDifficulty(filtered));
        }

        IEnumerator WaitForPhysicsUpdate() {
            return Coroutines.Coroutines.Yield(new WaitForFixedUpdate());
        }

        private List<HiddenObjectSceneItem> FilterByDifficulty(List<HiddenObjectSceneItem> items) {
            var maxDifficulty = difficultyConfig.GetMaxDifficulty();

            // The bound is inclusive, so with a max of 2 only items of difficulty 0, 1 and 2
            // remain.
            return items.Where(item => item.Difficulty <= maxDifficulty).ToList();
        }

        private List<HiddenObjectSceneItem> HideRemainingItems(List<HiddenObjectSceneItem> all, List<HiddenObjectSceneItem> visibleItems) {
            foreach(var item in all) {
                if(!visibleItems.Contains(item)) {
                    // Items above the allowed difficulty are hidden in the scene, not just left
                    // out of the list, so the player never sees objects that can't be asked for.
                    item.Hide();
                }
            }

            return visibleItems;
        }

        private List<HiddenObjectSceneItem> FilterCoveredItems(List<HiddenObjectSceneItem> visibleItems) {
            var coveredItems = new List<HiddenObjectSceneItem>();

            foreach(var blocker in blockers) {
                if(blocker.IsVisible(scene)) {
                    foreach(var visibleItem in visibleItems) {
                        // An item counts as covered only if a visible blocker touches it and is
                        // drawn with a higher sorting order, meaning it is drawn on top. A blocker
                        // drawn beneath the item does not remove it.
                        if(blocker.IsTouching(visibleItem) && blocker.Item.GetComponent<SpriteRenderer>().sortingOrder > visibleItem.Item.GetComponent<SpriteRenderer>().sortingOrder) {
                            coveredItems.Add(visibleItem);
                        }
                    }
                }
            }

            // Removal happens in place on the list it was given, and an item touched by several
            // blockers is listed more than once without harm.
            visibleItems.RemoveAll(item => coveredItems.Contains(item));
            return visibleItems;
        }

        private List<HiddenObjectSceneItem> FilterFindableItems(List<HiddenObjectSceneItem> visibleItems, bool shuffle) {
            var findableItems = new List<HiddenObjectSceneItem>();
            var potentialItems = CreatePotentialItemsList(visibleItems, shuffle);

            // Overlaps are computed over every remaining visible item, not the shuffled copy, so
            // fallback picks taken from visibleItems always have an entry.
            overlappingItems = FindOverlappingItems(visibleItems);

            if(SceneTestingUtil.IsTestModeEnabled()) {
                var maxItemAmount = SceneTestingUtil.GetMaxItemAmountForTesting();
                // Test mode fills a single difficulty: a scene at the maximum star count uses
                // difficulty 4, and any other scene uses its star count as the difficulty.
                var difficulty = difficultyConfig.Stars == SceneConstants.MaxStarsPerScene ? 4 : difficultyConfig.Stars;
                var items = SelectItemsAtDifficulty(difficulty, maxItemAmount, potentialItems, visibleItems);

                findableItems.AddRange(items);
            } else {
                // Higher difficulties are filled first, so their picks prune overlapping easier
                // items before the easier levels are chosen.
                IterateOverDifficultyHighestToLowest(difficulty => {
                    var amount = difficultyConfig.GetAmountAtDifficulty(difficulty);
                    var items = SelectItemsAtDifficulty(difficulty, amount, potentialItems, visibleItems);

                    findableItems.AddRange(items);
                });
            }

            return findableItems;
        }

        private List<HiddenObjectSceneItem> CreatePotentialItemsList(List<HiddenObjectSceneItem> visibleItems, bool shuffle) {
            // The copy keeps pruning from touching visibleItems, which the fallback still needs in
            // full.
            return shuffle ? new List<HiddenObjectSceneItem>(visibleItems).Shuffle() : new List<HiddenObjectSceneItem>(visibleItems);
        }

        private Dictionary<HiddenObjectSceneItem, List<HiddenObjectSceneItem>> FindOverlappingItems(List<HiddenObjectSceneItem> items) {
            var result = new Dictionary<HiddenObjectSceneItem, List<HiddenObjectSceneItem>>();

            foreach(var item in items) {
                // Dictionary.Add throws if the same item appears twice in the list.
                result.Add(item, new List<HiddenObjectSceneItem>());

                foreach(var compare in items) {
                    // This is a pairwise check across all items, so its cost grows with the square
                    // of the item count.
                    if(item != compare && item.IsTouching(compare)) {
                        result[item].Add(compare);
                    }
                }
            }

            return result;
        }

        private void IterateOverDifficultyHighestToLowest(Action<int> action) {
            // The loop is shifted by one so it ends at 0, for example a max of 2 runs with
            // difficulties 2, 1 and 0.
            for(var difficulty = difficultyConfig.GetMaxDifficulty() + 1; difficulty > 0; difficulty--) {
                var currentDifficulty = difficulty - 1;

                action(currentDifficulty);
            }
        }

        private List<HiddenObjectSceneItem> SelectItemsAtDifficulty(int difficulty, int amount, List<HiddenObjectSceneItem> potentialItems, List<HiddenObjectSceneItem> visibleItems) {
            var selectedItems = new List<HiddenObjectSceneItem>();

            // A zero or negative amount returns an empty list.
            while(amount > 0) {
                HiddenObjectSceneItem item = SelectFindableItemOrUseFallback(difficulty, potentialItems, visibleItems, selectedItems);

                // In test mode a missing item still uses up one slot, so fewer items than
                // requested can come back.
                if(item == null && SceneTestingUtil.IsTestModeEnabled()) {
                    amount--;
                    continue;
                }

                RemoveItemAndOverlappingItemsFromPotentialItems(item, potentialItems);
                selectedItems.Add(item);
                amount--;
            }

            return selectedItems;
        }

        private HiddenObjectSceneItem SelectFindableItemOrUseFallback(
            int difficulty,
            List<HiddenObjectSceneItem> potentialItems,
            List<HiddenObjectSceneItem> visibleItems,
            List<HiddenObjectSceneItem> selectedItems
        ) {
            var item = SelectFindableItem(difficulty, potentialItems);

            if(item == null) {
                item = SelectFallbackItem(difficulty, visibleItems, selectedItems);
            }

            return item;
        }

        /// <summary>
        /// Takes the first match in the possibly shuffled potential list, so order decides the pick
        /// when shuffling is on.
        /// </summary>
        private HiddenObjectSceneItem SelectFindableItem(int difficulty, List<HiddenObjectSceneItem> potentialItems) {
            return potentialItems.FirstOrDefault(item => item.Difficulty == difficulty);
        }

        /// <summary>
        /// The fallback ignores overlap pruning and takes any visible item of that difficulty not
        /// yet chosen at this level, so overlapping items can both end up selected.
        /// </summary>
        private HiddenObjectSceneItem SelectFallbackItem(int difficulty, List<HiddenObjectSceneItem> visibleItems, List<HiddenObjectSceneItem> selectedItems) {
            foreach(var item in visibleItems) {
                if(item.Difficulty == difficulty && !selectedItems.Contains(item)) {
                    return item;
                }
            }

            if(SceneTestingUtil.IsTestModeEnabled()) {
                return null;
            }

            // Outside test mode, running out of items at a difficulty aborts the whole selection.
            throw new Exception("[No More Items] Could not find more hidden object items with difficulty " + difficulty);
        }

        private void RemoveItemAndOverlappingItemsFromPotentialItems(HiddenObjectSceneItem item, List<HiddenObjectSceneItem> potentialItems) {
            var overlapping = overlappingItems[item];

            potentialItems.Remove(item);

            foreach(var otherItem in overlapping) {
                // Only overlapping items of equal or lower difficulty are pruned. A harder
                // neighbour stays eligible.
                if(otherItem.Difficulty <= item.Difficulty) {
                    potentialItems.Remove(otherItem);
                }
            }
        }

        private List<HiddenObjectSceneItem> SortByDifficulty(List<HiddenObjectSceneItem> itemsToFind) {
            // OrderBy is stable, so items of equal difficulty keep their selection order.
            return itemsToFind.OrderBy(o => o.Difficulty).ToList();
        }
    }
}
