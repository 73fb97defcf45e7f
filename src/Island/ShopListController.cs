/*
 * Drives the shop's card list on top of a scroll-rect base, mapping each item config to one of
 * five card controller types. Each type has its own prototype card from ShopListView. Init must
 * run first: it registers the prototypes, attaches a snapping controller and centers the selected
 * card. Show and hide sequences animate the visible cards and switch interaction, which is enabled
 * only after the show animation finishes. The current selection is read back from whichever cell
 * the snapping controller has focused.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Shared;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class ShopListController : ScrollRectController<IsoItemConfig, ShopCardController, ShopCard>
    {
        [Inject]
        public SceneStateService SceneStateService { get; set; }

        [Inject]
        public IsoItemStateService IsoItemStateService { get; set; }

        [Inject]
        public SeasonalStateService SeasonalStateService { get; set; }

        private ScrollRectSnappingController snappingController;

        private List<IsoItemConfig> cachedUnlockedItems;

        private int currentSelection;

        public void Init(ShopListView shopListView, List<IsoItemConfig> data, int selected, List<IsoItemConfig> cachedUnlockedItems)
        {
            Dictionary<Type, ShopCard> prototypeCells = new Dictionary<Type, ShopCard>{
                {typeof(DefaultShopCardController), shopListView.DefaultShopCard},
                {typeof(UnlockShopCardController), shopListView.UnlockShopCard},
                {typeof(LockedShopCardController), shopListView.LockedShopCard},
                {typeof(BuiltShopCardController), shopListView.BuiltShopCard},
                {typeof(SeasonalShopCardController), shopListView.SeasonalShopCard}
            };
            // The scroll rect starts disabled; Enable is only called when the show sequence
            // completes.
            shopListView.ScrollRect.enabled = false;
            Init(shopListView.ScrollRect, prototypeCells);
            // Set before UpdateData so the controller-type checks, which read this list, can see
            // it.
            this.cachedUnlockedItems = cachedUnlockedItems;
            UpdateData(data, selected);
        }

        public override void Init(ScrollRect scrollRect, Dictionary<Type, ShopCard> prototypeCells)
        {
            base.Init(scrollRect, prototypeCells);
            InitSnappingController();            
        }

        public override void Dispose()
        {
            snappingController.Dispose();
            base.Dispose();
        }

        public void UpdateData(List<IsoItemConfig> data, int selected)
        {
            UpdateData(data);
            currentSelection = selected;
            // Remembered so ShowCardsSequence can re-center the same card later.
            CenterCell(currentSelection);
        }

        public override void Disable()
        {
            // The guard stops a repeated Disable from stopping the snapping again or calling the
            // base twice.
            if (Enabled){
                snappingController.StopAll();
                base.Disable();
            }
        }

        public int GetCurrentSelection()
        {
            var focusedCell = snappingController.GetFocusedCell() as CellContainer<IsoItemConfig, ShopCardController, ShopCard>;
            // Falls back to index 0 when no cell is focused.
            return focusedCell != null ? focusedCell.Index : 0;
        }

        public Sequence ShowCardsSequence()
        {
            CenterCell(currentSelection);
            var activeCards = ActiveCards();
            
            Sequence tweenSeq = activeCards.ShowCardsSequence(ViewPort);
            tweenSeq.OnComplete(() => Enable());

            return tweenSeq;
        }

        public Sequence HideCardsSequence()
        {
            Disable();

            var activeCards = ActiveCards();
            Sequence tweenSeq = activeCards.HideCardsSequence(ViewPort);
            return tweenSeq;
        }

        protected override Type GetCellViewControllerType(IsoItemConfig config)
        {
            // Checks run in priority order, so an item in the active season always gets the
            // seasonal card, even if built, locked or just unlocked. For example, a built building
            // that is not seasonal gets the built card before its unlock state is checked.
            if (SeasonalStateService.IsSeasonalActive && SeasonalStateService.SeasonalState.Config.ContainsItem(config.Id))
            {
                return typeof(SeasonalShopCardController);
            }
            
            if (config.Category == IsoItemCategory.Building && IsoItemStateService.FindWithConfigId(config.Id).Any()){
                return typeof(BuiltShopCardController);
            }

            if (!SceneStateService.IsIsoItemUnlocked(config)){
                return typeof(LockedShopCardController);
            }

            if (cachedUnlockedItems != null && cachedUnlockedItems.Contains(config)){
                return typeof(UnlockShopCardController);
            }

             return typeof(DefaultShopCardController);
        }

        private void InitSnappingController()
        {
            // The snapping controller and its touch receiver are created only once, so calling
            // Init again reuses them and only re-runs their Init.
            if (snappingController == null){
                TouchInteractionReceiver interactionReceiver = ScrollRect.gameObject.AddComponent<TouchInteractionReceiver>();
                snappingController = InjectionFactory.Create<ScrollRectSnappingController>(this, interactionReceiver);
            }
            snappingController.Init();
        }

        private IEnumerable<IListCard> ActiveCards()
        {
            // ToArray takes a snapshot of the active cells at call time. The rest of the query
            // stays lazy until the sequence code enumerates it.
            return GetActiveCells().ToArray().Select(activeCell => activeCell)
                .Cast<CellContainer<IsoItemConfig, ShopCardController, ShopCard>>()
                .Select(activeCell => activeCell.GetCellViewController().View)
                .Cast<IListCard>();
        }
    }
}
