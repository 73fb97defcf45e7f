using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    ///     Controls the <see cref="IsoItemConstructionViewController" /> instances.
    /// </summary>
    public class IslandConstructionController : SceneController<IslandConstructionController, IslandConstructionRoot>
    {
        /// <summary>
        /// Largest item size with its own initial scaffolding prefab; bigger items use the last
        /// prefab in the list.
        /// </summary>
        private const int InitialConstructionMaxSize = 3;
        /// <summary>
        /// Largest item size with its own upgrade scaffolding prefab; bigger items use the last
        /// prefab.
        /// </summary>
        private const int UpgradeConstructionMaxSize = 4;

        /// <summary>
        /// At most one scaffolding controller per item; AddConstruction ignores duplicates.
        /// </summary>
        private readonly Dictionary<IsoItemState, IsoItemConstructionViewController> controllers
            = new Dictionary<IsoItemState, IsoItemConstructionViewController>();

        [Inject]
        public IsoItemViewControllerService IsoItemViewControllerService { get; set; }

        [Inject]
        public IsoItemStateService IsoItemStateService { get; set; }

        /// <summary>
        /// Prefabs in the root serve only as templates for clones, so they are hidden before the
        /// scene starts.
        /// </summary>
        public override IEnumerator Init()
        {
            //disable all construction prefabs
            foreach (GameObject prefab in SceneRoot.InitialConstructionPrefabs)
            {
                prefab.SetActive(false);
            }

            foreach (GameObject prefab in SceneRoot.UpgradeConstructionPrefabs)
            {
                prefab.SetActive(false);
            }

            foreach (GameObject prefab in SceneRoot.LandmarkConstructionPrefabs)
            {
                prefab.SetActive(false);
            }

            return base.Init();
        }

        /// <summary>
        /// Level 0 means never built, so such items get initial scaffolding; items with an upgrade
        /// running get upgrade scaffolding.
        /// </summary>
        public void InitConstruction()
        {
            //initialize views already in construction state
            foreach (IsoItemState isoItem in IsoItemStateService.IsoItems)
            {
                if (isoItem.IsUpgradeInProgress || isoItem.Level == 0)
                {
                    if (isoItem.UsesConstruction())
                    {
                        AddConstruction(isoItem);
                    }
                }
            }
        }

        public override void Dispose()
        {
            foreach (KeyValuePair<IsoItemState, IsoItemConstructionViewController> mapping in controllers)
            {
                mapping.Value.Dispose();
            }

            controllers.Clear();

            base.Dispose();
        }

        /// <summary>
        ///     Adds a construction view.
        /// </summary>
        /// <param name="isoItem">state of the iso item</param>
        public void AddConstruction(IsoItemState isoItem)
        {
            if (controllers.ContainsKey(isoItem))
            {
                return;
            }

            // The item's view must already exist, since the scaffolding is parented under it.
            IsoItemViewController isoItemViewController = IsoItemViewControllerService.GetViewController(isoItem);
            var controller = InjectionFactory.Create<IsoItemConstructionViewController>();

            if (isoItem.Level == 0)
            {
                controller.InitInitial(isoItem, isoItemViewController, GetInitialConstructionPrefab(isoItem, isoItemViewController.View));
            }
            else
            {
                controller.InitUpgrade(isoItem, isoItemViewController, GetUpgradeConstructionPrefab(isoItem, isoItemViewController.View));
            }

            controllers.Add(isoItem, controller);
        }

        /// <summary>
        ///     Removes the constrcution view for a given <see cref="IsoItemState" />.
        /// </summary>
        /// <param name="isoItem">state of the iso item</param>
        public void RemoveConstruction(IsoItemState isoItem)
        {
            // The entry is removed at once, so a new AddConstruction can run while the old
            // scaffolding is still being taken down.
            if (controllers.ContainsKey(isoItem))
            {
                IsoItemConstructionViewController controller = controllers[isoItem];
                controllers.Remove(isoItem);

                // The controller is disposed only after its remove coroutine finishes.
                controller.RemoveConstruction()
                    .ContinueWith(() => controller.Dispose())
                    .StartAndCatch();
            }
        }

        /// <summary>
        ///     Gets the construction view controller for a given <see cref="IsoItemState" />.
        /// </summary>
        /// <param name="isoItem">state of the iso item</param>
        /// <returns>controller</returns>
        public IsoItemConstructionViewController GetContructionController(IsoItemState isoItem)
        {
            IsoItemConstructionViewController controller = null;
            controllers.TryGetValue(isoItem, out controller);

            return controller;
        }

        /// <summary>
        ///     Sets the sorting order for the construction view.
        /// </summary>
        /// <param name="isoItem">state of the iso item</param>
        /// <param name="sortingOrder">sorting order</param>
        public void SetSortingOrder(IsoItemState isoItem, int sortingOrder)
        {
            if (controllers.ContainsKey(isoItem))
            {
                IsoItemConstructionViewController controller = controllers[isoItem];
                controller.SetSortingOrder(sortingOrder);
            }
        }

        /// <summary>
        ///     Selects the initial construction prefab. Prefabs are selcted based on the size of the iso item.
        /// </summary>
        /// <param name="state">iso item state</param>
        private IsoItemConstructionView GetInitialConstructionPrefab(IsoItemState state, IsoItemView view)
        {
            if (state.Config.Category == IsoItemCategory.Landmark)
            {
                return CreateConstructionView(SceneRoot.LandmarkConstructionPrefabs[0], view);
            }

            // Index is Size - 1, so size 1 uses the first prefab and size 3 the third; a size of 5
            // uses the last one. The list must hold at least InitialConstructionMaxSize prefabs in
            // size order, and size must be at least 1.
            int index = state.Config.Size > InitialConstructionMaxSize
                ? SceneRoot.InitialConstructionPrefabs.Count - 1
                : state.Config.Size - 1;
            GameObject prefab = SceneRoot.InitialConstructionPrefabs[index];

            return CreateConstructionView(prefab, view);
        }

        /// <summary>
        ///     Selects the upgrade construction prefab. Prefabs are selcted based on the size of the iso item.
        /// </summary>
        /// <param name="state">iso item state</param>
        private IsoItemConstructionView GetUpgradeConstructionPrefab(IsoItemState state, IsoItemView view)
        {
            if (state.Config.Category == IsoItemCategory.Landmark)
            {
                return CreateConstructionView(SceneRoot.LandmarkConstructionPrefabs[0], view);
            }

            // Same rule with UpgradeConstructionMaxSize: size 4 uses the fourth prefab, larger
            // sizes the last one.
            int index = state.Config.Size > UpgradeConstructionMaxSize
                ? SceneRoot.UpgradeConstructionPrefabs.Count - 1
                : state.Config.Size - 1;
            GameObject prefab = SceneRoot.UpgradeConstructionPrefabs[index];

            return CreateConstructionView(prefab, view);
        }

        private IsoItemConstructionView CreateConstructionView(GameObject prefab, IsoItemView view)
        {
            // The clone is parented under the item and reset to its origin at unit scale so it
            // sits exactly on the item.
            var clone = prefab.transform.Clone(view.Item.transform);
            clone.localPosition = Vector3.zero;
            clone.localScale = Vector3.one;
            return clone.GetComponent<IsoItemConstructionView>();
        }
    }
}
