/*
 * Drives the context menu shown while an iso item's upgrade timer runs. Display stores the item,
 * fills the fixed texts, wires the buttons and a once-per-second scheduled refresh, then refreshes
 * at once. RefreshUI updates the timer, diamond cost and coin button, and closes the menu when the
 * upgrade is ready or its instant cost is not positive. Speeding up takes two presses: the first
 * raises the confirm animation and the second runs the speedup command, while cancel leaves the
 * confirm state before it closes anything. Closing removes the listeners and the schedule and runs
 * a deselection command.
 */
using DG.Tweening;
using NLog;
using System;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuTimerViewController : IContextMenuStateController, IDisposable
	{
		private readonly ContextMenuTimerView view;

		[Inject] public InjectionFactory InjectionFactory { get; set; }
		[Inject] public IScheduler Scheduler { get; set; }
		[Inject] public LocalisationService LocalisationService { get; set; }
		[Inject] public IsoItemStateService IsoItemStateService { get; set; }

		private IsoItemState isoItem;
		private IDisposable scheduledUpdateAction;
		/// <summary>
		/// True after the first speedup press; it decides whether confirm completes the upgrade and
		/// whether cancel closes the menu or only leaves the confirm state.
		/// </summary>
		private bool isConfirmActive;
		/// <summary>
		/// Set only while listeners are wired, so the back button does nothing after Close or Hide.
		/// </summary>
		private bool isBackButtonActive;

		private static readonly int confirmActiveParameter = Animator.StringToHash ("IsConfirmActive");

		public ContextMenuTimerViewController(ContextMenuTimerView view)
		{
			this.view = view;
		}

		public void Display(IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			view.gameObject.SetActive (true);
			// Reset so a menu shown again starts at the first speedup step.
			isConfirmActive = false;
			InitText ();
			AddListeners ();
			// RefreshUI can close the menu straight away, undoing the listeners just added, when
			// the upgrade is already ready.
			RefreshUI ();
		}

		public void Hide()
		{
			view.gameObject.SetActive (false);

			Dispose ();
		}

		public void Update()
		{
		}

		public void OnBackButton()
		{
			if (isBackButtonActive) {
				OnCancelAction ();
			}
		}

		public void Dispose()
		{
			RemoveListeners ();
		}

		private void InitText()
		{
			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);
			view.FlowersText.text = LocalisationService.GetText("iso.context.flowers",
				"icon_flowers", TextMeshProConstants.FlowersContext.ToFormattedString(),
				"amount", isoItem.CurrentLevelConfig ().Flowers);
			view.LevelText.text = LocalisationService.GetText("iso.context.upgrade_level",
				"icon_level", TextMeshProConstants.LevelContext.ToFormattedString(),
				"currentlevel", isoItem.Level.ToString(),
				"nextlevel", isoItem.Config.MaxDisplayedLevel().ToString());
			view.CompleteButtonText.text = LocalisationService.GetText("iso.context.complete");
		}

		private void AddListeners()
		{
			view.SpeedupButton.onClick.AddListener(OnConfirmAction);
			view.CancelButton.onClick.AddListener(OnCancelAction);
			view.CollectCoinsButton.onClick.AddListener(CollectCoins);

			// The returned handle is kept so RemoveListeners can cancel the per-second refresh.
			scheduledUpdateAction = Scheduler.ScheduleSecond(GetType ().ToString(), OnUpdate);

			isBackButtonActive = true;
		}

		private void RemoveListeners()
		{
			// The handle is null until the first Display, so Hide or Dispose before then skips
			// this.
			if (scheduledUpdateAction != null) {
				scheduledUpdateAction.Dispose ();
			}

			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		private void OnConfirmAction()
		{
			if (!isConfirmActive) {
				isConfirmActive = true;
				ShowSpeedupUI ();
			} else {
				Complete ();
			}
		}

		private void OnCancelAction()
		{
			if (!isConfirmActive) {
				Close ();
			} else {
				isConfirmActive = false;
				HideSpeedupUI ();
			}
		}

		private void RefreshUI()
		{
			bool isUpgradeReady = isoItem.IsUpgradeReadyToBeFinished (Scheduler.UtcNow);
			// Example: an unfinished upgrade whose instant cost is 0 diamonds cannot be sped up,
			// so the menu closes just as it does for a ready upgrade.
			bool cannotSpeedupUpdate = !isUpgradeReady && IsoItemStateService.GetInstantUpgradeCost (isoItem).Amount <= 0;
			bool shouldClose = isUpgradeReady || cannotSpeedupUpdate;
			view.TimerPanel.SetActive (!shouldClose);

			if (shouldClose) {
				Close ();
			} else {
				RefreshTimeAndCost ();
			}

			// Runs in both branches, so the coin button's state is set even on the pass that
			// closes the menu.
			RefreshCoinsUI ();
		}

		private void RefreshTimeAndCost()
		{
			var currentUpgradeProgress = isoItem.GetCurrentUpgradeProgressAsTimeSpan (Scheduler.UtcNow);
			view.TimerText.text = LocalisationService.GetShortLocalizedTimeSpan (currentUpgradeProgress);
			view.DiamondsText.text = IsoItemStateService.GetInstantUpgradeCost (isoItem).Amount.ToString();
		}

		private void RefreshCoinsUI()
		{
			var coinAmount = isoItem.GetCurrentGeneratedCoins (Scheduler.UtcNow);
			view.CollectCoinsButton.interactable = coinAmount.Amount > 0;
		}

		private void Close()
		{
			RemoveListeners ();
			// Clears the confirm animation so the speedup panel is collapsed the next time the
			// menu opens.
			view.SpeedupAnimator.SetBool (confirmActiveParameter, false);

			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}

		private void Complete()
		{
			// Neither closes the menu nor resets the confirm state here; that is left to the
			// command and the next refresh.
			InjectionFactory.Create<SpeedupUpgradeIsoItemCommand> (isoItem, view.SpeedupButton.GetComponent<RectTransform> ()).Execute ();
		}

		private void CollectCoins()
		{
			InjectionFactory.Create<CollectCoinsCommand> (isoItem).Execute ();
			// Refreshes at once, so the coin button turns non-interactable without waiting for the
			// next scheduled tick.
			RefreshUI ();
		}

		private void ShowSpeedupUI()
		{
			view.SpeedupAnimator.SetBool (confirmActiveParameter, true);
		}

		private void HideSpeedupUI()
		{
			view.SpeedupAnimator.SetBool (confirmActiveParameter, false);
		}

		private void OnUpdate()
		{
			RefreshUI ();
		}
	}
}
