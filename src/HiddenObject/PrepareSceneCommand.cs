/*
 * Turns a freshly loaded hidden-object scene into a playable round. Execute finds the scene root
 * by name and returns a coroutine. The coroutine first lets HiddenObjectItemFilter choose the
 * items to find, then runs the setup steps in a fixed order. The order matters: SetupInteractables
 * fills the session's item queue, PickFirstItems dequeues from it, and AssignChestsToHiddenObjects
 * reads Session.AllItems. The session object is the state these steps share with the other
 * hidden-object commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NLog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.UnityFramework;
using Object = UnityEngine.Object;
using Alsanor.Adv5.Testing;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    public class PrepareSceneCommand : ICommandAsync
    {
        private readonly Log Log = Log.Logger<PrepareSceneCommand>();

        /// <summary>
        /// The scene root found in Execute. It is also passed to the filter and setup steps.
        /// </summary>
        private GameObject scene;

        [Inject]
        public HiddenObjectSession Session { private get; set; }

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { private get; set; }

        [Inject]
        public SceneEffectOverlayController SceneEffectOverlayController { private get; set; }

        [Inject]
        public SceneDifficultyConfigService SceneDifficultyConfigService { private get; set; }

        [Inject]
        public SceneScoringConfigService SceneScoringConfigService { private get; set; }

        [Inject]
        public SceneScoring SceneScoring { private get; set; }

        [Inject]
        public BonusBarViewController BonusBarViewController { private get; set; }

        [Inject]
        public SceneChestPicker SceneChestPicker { private get; set; }

        [Inject]
        public HiddenObjectSceneGestureController SceneGestureController { private get; set; }

        [Inject]
        public DrawerViewContoller DrawerViewContoller { private get; set; }

        [Inject]
        public HintButtonViewController HintButtonViewController { private get; set; }

        [Inject]
        public EventSystemService EventSystemService { private get; set; }

        [Inject]
        public RewardControllerFactory RewardControllerFactory { private get; set; }

        public IEnumerator Execute()
        {
            scene = GameObject.Find(AssetBundleConstants.SceneRootName);
            // If no object has that name, the assertion reports it before any setup runs.
            Assert.That(scene != null, "Please name the root object " + AssetBundleConstants.SceneRootName);

            // The setup callback receives the list produced by DetermineItemsToFind once that
            // enumerator finishes.
            return Coroutines.Coroutines.OnComplete(DetermineItemsToFind(scene), itemsToFind =>
            {
                Log.Debug("start prepare scene");
                ReparentScene(scene);
                ReplaceShaders(scene);
                SetupCameras();
                SetupTouchInteraction();
                SetupCollider();
                SetupInteractables(scene, itemsToFind.Cast<SceneItem>().ToList());
                SetupScoring();
                PickFirstItems();
                SetupSceneChests();
                SetupDrawer();
                SetupHint();
                DisplayUI();
                // Runs last, so it outlines the items chosen by the filter.
                SetupForTestMode(itemsToFind);

                Log.Debug("end prepare scene");
            });
        }

        private void SetupForTestMode(List<HiddenObjectSceneItem> itemsToFind)
        {
            if (SceneTestingUtil.IsTestModeEnabled())
            {
                foreach (HiddenObjectSceneItem item in itemsToFind)
                {
                    var outline = item.Item.AddComponent<_2dxFX_Outline>();

                    Color c;
                    // Test mode only: the items to find get an outline so they can be spotted.
                    ColorUtility.TryParseHtmlString("#00D5FFFF", out c);
                    outline._ColorX = c;

                    outline._OutLineSpread = 0.015f;
                }
            }
        }

        private void ReparentScene(GameObject parent)
        {
            // Keeps the world position while moving the root under the game's scene parent.
            // Because the root now sits in another scene's hierarchy, unloading the original Unity
            // scene does not destroy it.
            parent.transform.SetParent(HiddenObjectSceneController.SceneRoot.SceneParent, true);
            SceneManager.UnloadSceneAsync(Session.Scene.Id);
        }

        private void ReplaceShaders(GameObject parent)
        {
            parent.ReplaceDefaultSpriteShader();
        }

        private void SetupCameras()
        {
            HiddenObjectSceneController.SetupCamera();
        }

        private void SetupTouchInteraction()
        {
            HiddenObjectSceneController.SetupTouchInteraction();
            SceneGestureController.Init(
                HiddenObjectSceneController.SceneRoot.Camera,
                new List<Camera> { SceneEffectOverlayController.SceneRoot.Camera },
                EventSystemService);
        }

        private void SetupCollider()
        {
            // With the offset at half the size, the box spans from the root origin to SceneSize on
            // both axes. For example, a size of 2000×1000 gives an offset of (1000, 500).
            HiddenObjectSceneController.SceneRoot.Collider.size = new Vector2(SceneConstants.SceneSize.x, SceneConstants.SceneSize.y);
            HiddenObjectSceneController.SceneRoot.Collider.offset = new Vector2(SceneConstants.SceneSize.x / 2f, SceneConstants.SceneSize.y / 2f);
        }

        private void SetupInteractables(GameObject parent, List<SceneItem> itemsToFind)
        {
            Log.Debug("setup interactables");
            // Everything is hidden and made unclickable first. Then only the items visible at the
            // current difficulty and the active blockers are shown again.
            HideAndDisableAll(parent);
            DisplayCurrentDifficulties(parent);
            DisplayCurrentBlockers(parent);

            // The clue is only shown when the scene state says one will be found. It takes the
            // place of one of the items to find.
            if (Session.Scene.WillFindClue())
            {
                HiddenObjectClueItem clue = GetVisibleClue(parent);
                clue.Display();
                InsertClue(itemsToFind, clue);
            }

            // Items are queued in list order, so the clue's position decides when it becomes
            // active.
            Session.AddItems(itemsToFind);
        }

        private void SetupSceneChests()
        {
            List<SceneChestConfig> chests = SceneChestPicker.Pick();
            AssignChestsToHiddenObjects(chests);
        }

        private void SetupDrawer()
        {
            DrawerViewContoller.Init(HiddenObjectUIController.SceneRoot.Drawer);
        }

        private void SetupHint()
        {
            HintButtonViewController.ResetHint();
        }

        private void DisplayUI()
        {
            HiddenObjectUIController.DisplayUI(false);
        }

        private void AssignChestsToHiddenObjects(List<SceneChestConfig> chests)
        {
            // The first four items in Session.AllItems are left out as chest candidates. With 10
            // items and 3 chests, 10 − 4 = 6 ≥ 3, so chests go among items 5 to 10. With 6 items
            // and 3 chests, 2 < 3, so no items are skipped.
            int skipItemsCount = 4;

            if (Session.AllItems.Count() - skipItemsCount < chests.Count)
            {
                Log.Warn("Not enough items to find & assigning chests to. item count: {0}, chest count: {1}", Session.AllItems.Count(), chests.Count);
                skipItemsCount = 0;
            }

            // Shuffles the candidates with random Guids and takes one per chest. The picked items
            // are then sorted by ascending difficulty, so chest i goes to the i-th easiest picked
            // item.
            List<SceneItem> itemsToAssignChestTo = Session.AllItems
                .Skip(skipItemsCount)
                .OrderBy(item => Guid.NewGuid())
                .Take(chests.Count)
                .OrderBy(item => ((HiddenObjectSceneItem)item).Difficulty)
                .ToList();

            // One controller per chest, used by the same index as the chests list in the loop
            // below.
            RewardController[] rewardControllers = RewardControllerFactory.Create(chests.Select(chest => chest.Reward));

            for (int i = 0; i < chests.Count; i++)
            {
                SceneItem item = itemsToAssignChestTo[i];
                SceneChestConfig chest = chests[i];
                RewardController reward = rewardControllers[i];

                // This map is what PointerClickCommand checks to spawn a chest and what
                // FinishSceneCommand claims at the end.
                Session.ItemsWithChests.Add(item, new ChestAndReward(chest, reward));
                Log.Debug("pick and assign chest: {0} => {1}x {2} (chest.rarity: {3}, reward.type: {4}, reward.id: {5})",
                    item.name,
                    reward.Amount,
                    reward.Id,
                    chest.Rarity,
                    chest.Reward.Type,
                    chest.Reward.Id);
            }
        }

        private void SetupScoring()
        {
            // The scoring config is chosen by the scene's current star count. Its ChainBonus also
            // sets up the bonus bar.
            SceneScoringConfig config = SceneScoringConfigService.GetConfig(Session.Scene.Stars);
            SceneScoring.Init(config);
            BonusBarViewController.Init(HiddenObjectUIController.SceneRoot.BonusBar, config.ChainBonus);
        }

        private void PickFirstItems()
        {
            // Activates the first MaxActiveObjects items. The rest stay unclickable until
            // PointerClickCommand enables them one by one as items are collected. The queue must
            // hold at least this many items.
            for (int i = 0; i < SceneConstants.MaxActiveObjects; i++)
            {
                SceneItem dequeued = Session.DequeueNextItem();
                HiddenObjectUIController.DisplayItemName(dequeued);
                dequeued.EnableCollider();
            }
        }

        private void HideAndDisableAll(GameObject parent)
        {
            List<SceneItem> all = GetAll<SceneItem>(parent);
            foreach (SceneItem item in all)
            {
                item.Hide();
                item.DisableCollider();
            }
        }

        private void DisplayCurrentDifficulties(GameObject parent)
        {
            List<HiddenObjectSceneItem> visibleItems = GetVisibleItems(parent);
            foreach (HiddenObjectSceneItem item in visibleItems)
            {
                item.Display();
            }
        }

        private void DisplayCurrentBlockers(GameObject parent)
        {
            List<HiddenObjectBlockerItem> blockers = GetAll<HiddenObjectBlockerItem>(parent);
            foreach (HiddenObjectBlockerItem blocker in blockers)
            {
                // Each blocker decides from the scene state whether it is shown.
                if (blocker.IsVisible(Session.Scene))
                {
                    blocker.Display();
                }
            }
        }

        /// <summary>
        /// The item choice is done by the filter's CurrentItems enumerator, which Execute runs as a
        /// coroutine. It uses the difficulty config for the scene's star count.
        /// </summary>
        private IEnumerator<List<HiddenObjectSceneItem>> DetermineItemsToFind(GameObject parent)
        {
            Log.Debug("determine items to find");
            
            SceneDifficultyConfig config = SceneDifficultyConfigService.GetConfig(Session.Scene.Stars);
            List<HiddenObjectSceneItem> itemOptions = GetAll<HiddenObjectSceneItem>(parent);
            List<HiddenObjectBlockerItem> blockerOptions = GetAll<HiddenObjectBlockerItem>(parent);
            var itemFilter = new HiddenObjectItemFilter(itemOptions, blockerOptions, Session.Scene, config);

            return itemFilter.CurrentItems();
        }

        private HiddenObjectClueItem GetVisibleClue(GameObject parent)
        {
            List<HiddenObjectClueItem> options = GetAll<HiddenObjectClueItem>(parent);
            // The clue is found by name: CluePrefix plus ClueIds at the index of the clues already
            // found. For example, with Clues = 1 the second id is used. First throws if no clue
            // object has that name.
            return options.First(clue => clue.gameObject.name.Equals(SceneConstants.CluePrefix + Session.Scene.Config.ClueIds[Session.Scene.Clues]));
        }

        private void InsertClue(List<SceneItem> itemsToFind, HiddenObjectClueItem clue)
        {
            // The integer Range excludes the upper bound, so the clue replaces one of the first
            // three items. The list needs at least three entries.
            int toReplace = UnityEngine.Random.Range(0, 3);
            SceneItem replaced = itemsToFind[toReplace];

            itemsToFind[toReplace] = clue;

            Log.Info("Replaced [{0}] with [{1}]", replaced.name, clue.name);
        }

        private List<T> GetAll<T>(GameObject parent) where T : SceneItem
        {
            // Passing true includes inactive children, which matters because HideAndDisableAll has
            // just hidden them.
            return parent.transform.GetComponentsInChildren<T>(true).ToList();
        }

        private List<HiddenObjectSceneItem> GetVisibleItems(GameObject parent)
        {
            var config = SceneDifficultyConfigService.GetConfig(Session.Scene.Stars);
            List<HiddenObjectSceneItem> allItems = GetAll<HiddenObjectSceneItem>(parent);
            var visibleItems = new List<HiddenObjectSceneItem>();

            // Each difficulty with a positive amount makes every item of that difficulty visible,
            // not just that many. For example, {1: 3, 2: 0} shows all difficulty-1 items and none
            // of difficulty 2.
            foreach (KeyValuePair<int, int> entry in config.Difficulty.ItemAmountAtDifficulty)
            {
                var difficulty = entry.Key;
                var amount = entry.Value;
                if (amount > 0)
                {
                    visibleItems.AddRange(allItems.Where(item => item.Difficulty == difficulty));
                }
            }

            return visibleItems;
        }
    }
}
