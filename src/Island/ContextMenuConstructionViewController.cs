/*
 * Drives the context menu for an iso item whose upgrade is still running. Display stores the item,
 * sets the texts, wires the speed-up and cancel buttons and starts a refresh that runs once a
 * second to redraw the timer and the diamond cost. Speed-up takes two taps: the first only enters
 * the confirm state, and the second runs the speed-up command. Cancel steps back out of the
 * confirm state, or deselects when nothing is pending. When the refresh finds nothing left to pay
 * for, the menu closes itself.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuConstructionViewController : IContextMenuStateController, IDisposable
	{
		private static readonly int confirmActiveParameter = Animator.StringToHash("IsConfirmActive");
		private readonly ContextMenuConstructionView view;

		private IsoItemState isoItem;
		private IDisposable scheduledUpdateAction;
		/// <summary>
		/// True between the first and second tap of the speed-up button. Display resets it, so a
		/// reopened menu starts from the first tap.
		/// </summary>
		private bool isConfirmActive;
		/// <summary>
		/// Set when listeners are added and cleared when they are removed, so a back press after
		/// Close, Hide or Dispose does nothing.
		/// </summary>
		private bool isBackButtonActive;

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public IScheduler Scheduler { get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		[Inject]
		public IsoItemStateService IsoItemStateService { get; set; }

		public ContextMenuConstructionViewController (ContextMenuConstructionView view)
		{
			this.view = view;
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			view.gameObject.SetActive (true);
			isConfirmActive = false;

			InitText ();
			AddListeners ();
			RefreshUI ();
		}

		public void Hide ()
		{
			view.gameObject.SetActive (false);
			Dispose ();
		}

		public void Update ()
		{

		}

		public void OnBackButton ()
		{
			if (isBackButtonActive) {
				OnCancelAction ();
			}
		}

		public void Dispose ()
		{
			RemoveListeners ();
		}

		private void InitText ()
		{
			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);
			view.CompleteButtonText.text = LocalisationService.GetText ("iso.context.complete");
		}

		private void AddListeners ()
		{
			view.SpeedupButton.onClick.AddListener (OnConfirmAction);
			view.CancelButton.onClick.AddListener (OnCancelAction);

			// The returned handle is disposed in RemoveListeners, which stops the per-second
			// refresh.
			scheduledUpdateAction = Scheduler.ScheduleSecond (GetType ().ToString (), OnUpdate);
			isBackButtonActive = true;
		}

		private void RemoveListeners ()
		{
			if (scheduledUpdateAction != null) {
				scheduledUpdateAction.Dispose ();
			}

			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		private void OnConfirmAction ()
		{
			if (!isConfirmActive) {
				isConfirmActive = true;
				ShowSpeedupUI ();

				return;
			}

			Complete ();
		}

		private void OnCancelAction ()
		{
			if (!isConfirmActive) {
				Close ();

				return;
			}

			isConfirmActive = false;
			HideSpeedupUI ();
		}

		private void RefreshUI ()
		{
			// The upgrade counts as done when its timer has run out or the instant cost is 0 or
			// less. Either way there is nothing to speed up, so the menu closes instead of showing
			// the timer.
			bool completed = isoItem.IsUpgradeReadyToBeFinished (Scheduler.UtcNow) || 
				IsoItemStateService.GetInstantUpgradeCost (isoItem).Amount <= 0;
			view.TimerPanel.SetActive (!completed);

			if (completed) {
				Close ();

				return;
			}

			RefreshTimeAndCost ();
		}

		private void RefreshTimeAndCost ()
		{
			TimeSpan timeLeft = isoItem.GetCurrentUpgradeProgressAsTimeSpan (Scheduler.UtcNow);
			view.TimerText.text = LocalisationService.GetText (
				"iso.context.speed_up_flowers",
				"icon_flowers", TextMeshProConstants.Flowers.ToFormattedString (),
				"amount", isoItem.Config.GetFlowersAddedOnConstruction (),
				"time", LocalisationService.GetShortLocalizedTimeSpan (timeLeft)
			);

			CostConfig cost = IsoItemStateService.GetInstantUpgradeCost (isoItem);
			view.DiamondsText.text = cost.Amount.ToString ();
		}

		private void Close ()
		{
			RemoveListeners ();
			// Display does not reset the animator flag, so Close clears it here.
			view.SpeedupAnimator.SetBool (confirmActiveParameter, false);
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}

		private void Complete ()
		{
			InjectionFactory
				.Create<SpeedupUpgradeIsoItemCommand> (
					isoItem,
					view.SpeedupButton.GetComponent<RectTransform> ()
				)
				.Execute ();
		}

		private void ShowSpeedupUI ()
		{
			view.SpeedupAnimator.SetBool (confirmActiveParameter, true);
		}

		private void HideSpeedupUI ()
		{
			view.SpeedupAnimator.SetBool (confirmActiveParameter, false);
		}

		private void OnUpdate ()
		{
			RefreshUI ();
		}
	}
}
