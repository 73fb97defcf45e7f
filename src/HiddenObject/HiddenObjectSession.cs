/*
 * Tracks the progress of one hidden-object round. Start resets all state and must run before
 * anything else, because the lists are only created there. AddItems loads the round's items into a
 * queue. DequeueNextItem moves the next queued item into the active list, and Collect removes it
 * and lowers the count still to find. Flags for perfect streak, hints and missed touches are set
 * from outside, and together they decide the perfect bonus.
 */
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject {
    public class ChestAndReward {
        public SceneChestConfig Chest;
        public RewardController Reward;

        public ChestAndReward(SceneChestConfig chest, RewardController reward) {
            Chest = chest;
            Reward = reward;
        }
    }

    public class HiddenObjectSession {
        public Dictionary<SceneItem, ChestAndReward> ItemsWithChests;
        private Queue<SceneItem> items;
        private int itemsToFind;

        public SceneState Scene { get; private set; }

        public IEnumerable<SceneItem> AllItems { get; private set; }

        public List<SceneItem> ActiveItems { get; private set; }

        public string CurrentClueName { get; private set; }

        public bool HasFoundClue { get; private set; }

        public bool FinishedScene { get; private set; }

        public int ItemsFound {
            // For example, with 10 items loaded and 3 still to find this returns 7. Before
            // AddItems both values are zero.
            get { return AllItems.Count() - itemsToFind; }
        }

        public bool PerfectStreak { get; set; }

        public bool NoHints { get; set; }

        public bool NoMissedTouch { get; set; }

        public bool HasUnlockedStar { get; set; }

        public bool EarnsPerfectBonus {
            // The bonus needs all three flags to stay true, and Start sets each of them to true.
            get { return PerfectStreak && NoHints && NoMissedTouch; }
        }

        public void Start(SceneState scene) {
            Scene = scene;
            HasFoundClue = false;
            PerfectStreak = true;
            NoHints = true;
            NoMissedTouch = true;
            ItemsWithChests = new Dictionary<SceneItem, ChestAndReward>();
            AllItems = new List<SceneItem>();
            items = new Queue<SceneItem>();
            itemsToFind = 0;
            ActiveItems = new List<SceneItem>();
            CurrentClueName = string.Empty;
            FinishedScene = false;
        }

        public void AddItems(List<SceneItem> items) {
            // The session keeps track of all items, this enabled us to show the itemgrid with all items opening the end the scene.
            AllItems = new List<SceneItem>(items);

            // Create a queue with items, we dequeue the next set of items when needed.
            this.items = new Queue<SceneItem>(items);

            itemsToFind = items.Count;

            // If no clue item is present, this comes out as null instead of the empty string set
            // by Start.
            CurrentClueName = items
                .Where(item => item is HiddenObjectClueItem)
                .Select(clue => clue.name)
                .FirstOrDefault();
        }

        public void Collect(SceneItem item) {
            ActiveItems.Remove(item);
            // The count drops on every call, whether or not the item was in ActiveItems.
            itemsToFind--;
            if(item.IsClue()) {
                HasFoundClue = true;
            }
        }

        public SceneItem DequeueNextItem() {
            // Queue.Dequeue throws when the queue is empty, so callers check HasNextItem first.
            var item = items.Dequeue();
            ActiveItems.Add(item);

            return item;
        }

        public bool HasNextItem() {
            return items.Count > 0;
        }

        public bool FoundAllItems() {
            return itemsToFind == 0;
        }

        public void FinishScene() {
            FinishedScene = true;
        }
    }
}
