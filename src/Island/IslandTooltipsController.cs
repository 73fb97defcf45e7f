/*
 * Keeps one Tooltip entry per building, decoration or landmark, keyed by item state, and rebuilds
 * an entry's view when the item's tooltip type changes. Init hides both templates, creates entries
 * for all existing items and schedules Refresh once a second; Dispose cancels that schedule and
 * destroys every view. Callers rebuild a bubble at a new position with RemoveTooltip then
 * CreateTooltip, and a tap on a bubble runs ExecuteTooltipAction, which refreshes every entry
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Keeps a bubble over each item that has something to show: a timer while it is built or
    /// upgraded, which turns into a finish button when done, or coins once a building has made
    /// enough. Bubbles are checked every second; the selected item shows none.
    /// </summary>
    public class IslandTooltipsController : SceneController<IslandTooltipsController, IslandTooltipsRoot>
    {
        /// <summary>
        /// None means the entry exists without a view; such an entry stays in the dictionary and
        /// can gain a bubble on a later refresh.
        /// </summary>
        private enum TooltipType
        {
            None,
            Timer,
            Coins
        }

        /// <summary>
        /// Type is the type the View was built for, compared by Refresh against the item's current
        /// type.
        /// </summary>
        private class Tooltip
        {
            public TooltipType Type;
            public TooltipView View;
        }

        [Inject] public IsoItemStateService IsoItemStateService { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }
        [Inject] public IslandIsometryController IslandIsometryController { private get; set; }

        private readonly Dictionary<IsoItemState, Tooltip> tooltips = new Dictionary<IsoItemState, Tooltip>();
        private IDisposable scheduledRefresh;

        public override IEnumerator Init()
        {
            // The templates stay inactive, so only the copies that CreateView activates are
            // visible.
            SceneRoot.TimerTooltipPrefab.gameObject.SetActive(false);
            SceneRoot.CoinsTooltipPrefab.gameObject.SetActive(false);

            foreach (IsoItemState isoItem in IsoItemStateService.IsoItems)
            {
                CreateTooltip(isoItem);
            }

            scheduledRefresh = Scheduler.ScheduleSecond(GetType().ToString(), Refresh);
            return base.Init();
        }

        public override void Dispose()
        {
            scheduledRefresh.SafeDispose();
            foreach (Tooltip tooltip in tooltips.Values)
            {
                DestroyView(tooltip);
            }

            tooltips.Clear();
            base.Dispose();
        }

        public void CreateTooltip(IsoItemState isoItem)
        {
            // An item that already has an entry keeps its old view, so moving a bubble needs
            // RemoveTooltip first. A new entry starts as None, and the first Refresh builds a view
            // only if a type applies.
            if (tooltips.ContainsKey(isoItem) || !HasTooltips(isoItem))
            {
                return;
            }

            var tooltip = new Tooltip();
            tooltips.Add(isoItem, tooltip);
            Refresh(isoItem, tooltip);
        }

        public void RemoveTooltip(IsoItemState isoItem)
        {
            Tooltip tooltip;
            if (tooltips.TryGetValue(isoItem, out tooltip))
            {
                DestroyView(tooltip);
                tooltips.Remove(isoItem);
            }
        }

        public void Refresh()
        {
            // Loops over a snapshot of the entries, so the dictionary may change during the loop
            // without breaking enumeration.
            foreach (var entry in tooltips.ToList())
            {
                Refresh(entry.Key, entry.Value);
            }
        }

        public void Display()
        {
            // Only visibility and raycast blocking change; entries keep refreshing while hidden.
            SceneRoot.CanvasGroup.alpha = 1f;
            SceneRoot.CanvasGroup.blocksRaycasts = true;
        }

        public void Hide()
        {
            SceneRoot.CanvasGroup.alpha = 0f;
            SceneRoot.CanvasGroup.blocksRaycasts = false;
        }

        public IEnumerable<TooltipView> GetActiveTooltips()
        {
            return tooltips.Values
                .Where(tooltip => tooltip.View != null && tooltip.View.gameObject.activeSelf)
                .Select(tooltip => tooltip.View)
                .ToList();
        }

        /// <summary>
        /// Whether tapping the item runs an action: it has finished building, or coins are ready.
        /// </summary>
        public bool HasTooltipAction(IsoItemState isoItem)
        {
            TooltipType type = GetTooltipType(isoItem);
            // A Timer counts only when the build can be finished now; for a running timer the
            // touch handler falls through to ordinary selection.
            return type == TooltipType.Coins ||
                   (type == TooltipType.Timer && isoItem.IsUpgradeReadyToBeFinished(Scheduler.UtcNow));
        }

        /// <summary>
        /// A finished build is accepted, ready coins are collected; a running timer selects the
        /// item, whose menu offers the speed-up.
        /// </summary>
        public void ExecuteTooltipAction(IsoItemState isoItem)
        {
            // The type is recomputed here, so for a selected item or one being placed nothing
            // runs, though the refresh below still happens.
            switch (GetTooltipType(isoItem))
            {
                case TooltipType.Timer:
                    if (isoItem.IsUpgradeReadyToBeFinished(Scheduler.UtcNow))
                    {
                        InjectionFactory.Create<AcceptUpgradeIsoItemCommand>(isoItem).Execute();
                    }
                    else
                    {
                        InjectionFactory.Create<SelectionCommand>(isoItem).Execute();
                    }

                    break;
                case TooltipType.Coins:
                    InjectionFactory.Create<CollectCoinsCommand>(isoItem).Execute();
                    break;
            }

            // Updates all bubbles at once instead of waiting for the next scheduled tick.
            Refresh();
        }

        private static bool HasTooltips(IsoItemState isoItem)
        {
            return isoItem.Config.Category == IsoItemCategory.Building ||
                   isoItem.Config.Category == IsoItemCategory.Decoration ||
                   isoItem.Config.Category == IsoItemCategory.Landmark;
        }

        private TooltipType GetTooltipType(IsoItemState isoItem)
        {
            // Returning None makes Refresh destroy the existing view; the bubble is rebuilt at the
            // first refresh after the item is deselected or placed.
            if (isoItem.IsInPlacementMode || isoItem == SelectedIsoItemProvider.SelectedIsoItem)
            {
                return TooltipType.None;
            }

            // A running upgrade takes precedence, so an upgrading building shows only its timer,
            // never coins.
            if (isoItem.IsUpgradeInProgress)
            {
                return TooltipType.Timer;
            }

            if (isoItem.Config.Category == IsoItemCategory.Building && isoItem.HasGeneratedEnoughCoins(Scheduler.UtcNow))
            {
                return TooltipType.Coins;
            }

            return TooltipType.None;
        }

        private void Refresh(IsoItemState isoItem, Tooltip tooltip)
        {
            TooltipType type = GetTooltipType(isoItem);
            // The view is rebuilt only on a type change; otherwise the same timer view is updated
            // in place every tick.
            if (type != tooltip.Type)
            {
                DestroyView(tooltip);
                tooltip.Type = type;
                tooltip.View = CreateView(isoItem, type);
            }

            var timerView = tooltip.View as TimerTooltipView;
            if (timerView != null)
            {
                // Once ready, the countdown is swapped for the finish button and the text shows
                // zero.
                bool isReady = isoItem.IsUpgradeReadyToBeFinished(Scheduler.UtcNow);
                timerView.TimerContainer.SetActive(!isReady);
                timerView.TimerFinishedButton.gameObject.SetActive(isReady);
                timerView.TimerProgress.fillAmount = isoItem.GetCurrentUpgradeProgress(Scheduler.UtcNow);
                timerView.TimerText.text = LocalisationService.GetShortLocalizedTimeSpan(
                    isReady ? TimeSpan.Zero : isoItem.GetCurrentUpgradeProgressAsTimeSpan(Scheduler.UtcNow));
            }
        }

        private TooltipView CreateView(IsoItemState isoItem, TooltipType type)
        {
            TooltipView prefab;
            switch (type)
            {
                case TooltipType.Timer:
                    prefab = SceneRoot.TimerTooltipPrefab;
                    break;
                case TooltipType.Coins:
                    prefab = SceneRoot.CoinsTooltipPrefab;
                    break;
                default:
                    // None yields a null View, which DestroyView and GetActiveTooltips both skip.
                    return null;
            }

            TooltipView view = UnityEngine.Object.Instantiate(prefab, SceneRoot.Container, false);
            view.gameObject.SetActive(true);
            view.FollowWorldPosition.WorldCamera = IslandIsometryController.SceneRoot.IsoCamera;
            view.FollowWorldPosition.UICamera = SceneRoot.Canvas.worldCamera;
            // The anchor is set once at the item's current origin and footprint; a later move
            // needs a new view.
            view.FollowWorldPosition.WorldPosition = Grid.WorldPositionUsingAlignment(isoItem.Origin, isoItem.Config.Size, Alignment.BottomCenter);
            // Both buttons go through ExecuteTooltipAction, which decides from the item's state at
            // tap time.
            view.Button.onClick.AddListener(() => ExecuteTooltipAction(isoItem));

            var timerView = view as TimerTooltipView;
            if (timerView != null)
            {
                timerView.TimerFinishedButton.onClick.AddListener(() => ExecuteTooltipAction(isoItem));
            }

            return view;
        }

        private static void DestroyView(Tooltip tooltip)
        {
            if (tooltip.View != null)
            {
                // Clearing View lets this run again later without touching the destroyed object.
                tooltip.View.DestroyOwner();
                tooltip.View = null;
            }
        }
    }
}
