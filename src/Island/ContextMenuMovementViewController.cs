/*
 * Shows the context menu while an iso item is being moved. Display sets the title, runs Update and
 * wires the buttons. Update, which is also called from outside, enables confirm only when the grid
 * map accepts the item's temporary position and size. Confirm runs the confirm-movement command
 * and leaves the listeners attached. Cancel and back remove the listeners first and then run the
 * cancel-movement command.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuMovementViewController : IContextMenuStateController, IDisposable
	{
		private readonly ContextMenuMovementView view;

		private IsoItemState isoItem;
		private bool isBackButtonActive;

		[Inject]
		public GridMap GridMap { get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		public ContextMenuMovementViewController (ContextMenuMovementView view)
		{
			this.view = view;
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			view.gameObject.SetActive (true);

			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);

			Update ();

			AddListeners ();
		}

		public void Hide ()
		{
			view.gameObject.SetActive (false);
			Dispose ();
		}

		public void Update ()
		{
			view.ConfirmButton.interactable = GridMap.CanPlace (isoItem.TempPosition, isoItem.Config.Size, isoItem);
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

		void AddListeners ()
		{
			view.ConfirmButton.onClick.AddListener (OnConfirmButton);
			view.CancelButton.onClick.AddListener (OnCancelAction);
			isBackButtonActive = true;
		}

		void RemoveListeners ()
		{
			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		/// <summary>
		/// Unlike cancel, this leaves the listeners attached; they are removed by Hide or Dispose.
		/// </summary>
		private void OnConfirmButton ()
		{
			InjectionFactory
				.Create<ConfirmMovementIsoItemCommand> (
					isoItem
				)
				.Execute ();
		}

		void OnCancelAction ()
		{
			RemoveListeners ();
			InjectionFactory
				.Create<CancelMovementIsoItemCommand> (
					isoItem
				)
				.Execute ();
		}
	}
}
