/*
 * Shows the context menu for an obstacle, with its name, a body text and the clearing cost from
 * the item's config. Clearing takes two taps: the first sets isConfirmActive and the animator
 * flag, and the second runs the clear-obstacle command with the button's rect. Close or back while
 * confirming only leaves the confirm state. Otherwise they remove the listeners, reset the
 * animator and deselect.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuObstaclesViewController : IContextMenuStateController, IDisposable
	{
		private static readonly int confirmActiveParameter = Animator.StringToHash("IsConfirmActive");
		private readonly ContextMenuObstaclesView view;

		private IsoItemState isoItem;
		private bool isConfirmActive;
		private bool isBackButtonActive;

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		public ContextMenuObstaclesViewController (ContextMenuObstaclesView view)
		{
			this.view = view;
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			view.gameObject.SetActive (true);
			// Reset on each Display so a reopened menu starts from the first tap. The animator
			// flag itself is reset only by Close or by a cancel while confirming.
			isConfirmActive = false;

			InitTexts ();
			AddListeners ();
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

		void InitTexts ()
		{
			view.BodyText.text = LocalisationService.GetText (
				"iso.context.obstacle_clear_body",
				"icon_diamonds", TextMeshProConstants.Diamonds.ToFormattedString ());
			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);

			view.ClearButtonText.text = LocalisationService.GetText ("iso.context.obstacle_clear_button");
			// Set once here; nothing in this class refreshes it while the menu is open.
			view.CoinsText.text = isoItem.Config.Cost.Amount.ToString ();
		}

		void AddListeners ()
		{
			view.ClearButton.onClick.AddListener (OnConfirmAction);
			view.CloseButton.onClick.AddListener (OnCancelAction);
			isBackButtonActive = true;
		}

		void RemoveListeners ()
		{
			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		void OnConfirmAction ()
		{
			if (!isConfirmActive) {
				isConfirmActive = true;
				ShowClearingUI ();

				return;
			}

			ClearObstacle ();
		}

		void OnCancelAction ()
		{
			if (!isConfirmActive) {
				Close ();

				return;
			}

			isConfirmActive = false;
			HideClearingUI ();
		}

		void Close ()
		{
			RemoveListeners ();
			view.ClearAnimator.SetBool (confirmActiveParameter, false);
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}

		void ClearObstacle ()
		{
			InjectionFactory
				.Create<ClearObstacleCommand> (
					isoItem,
					view.ClearButton.GetComponent<RectTransform> ()
				)
				.Execute ();
		}

		void ShowClearingUI ()
		{
			view.ClearAnimator.SetBool (confirmActiveParameter, true);
		}

		void HideClearingUI ()
		{
			view.ClearAnimator.SetBool (confirmActiveParameter, false);
		}
	}
}
