/*
 * Shows the context menu while a new iso item is being placed. Confirm is enabled only while the
 * grid map accepts the item's temporary position and size, which is checked again on each Update.
 * CustomiseForFunnel hides cancel and highlights confirm, and RevertFunnelCustomisation undoes
 * both. Display shows cancel again each time it opens.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuPlacementViewController : IContextMenuStateController, IDisposable
	{
		private readonly ContextMenuPlacementView view;

		private IsoItemState isoItem;
		private bool isBackButtonActive;

		[Inject]
		public GridMap GridMap { get; set; }

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		public ContextMenuPlacementViewController (ContextMenuPlacementView view)
		{
			this.view = view;
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			view.gameObject.SetActive (true);

			view.CancelButton.gameObject.SetActive (true);

			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);

			Update ();

			AddListeners ();
		}

		public void Hide ()
		{
			view.gameObject.SetActive (false);
			Dispose ();
		}

		public void CustomiseForFunnel ()
		{
			view.CancelButton.gameObject.SetActive (false);
			view.ConfirmButtonGlowImage.gameObject.AddButtonHighlight ();
		}

		public void RevertFunnelCustomisation ()
		{
			view.CancelButton.gameObject.SetActive (true);
			view.ConfirmButtonGlowImage.gameObject.RemoveButtonHighlight ();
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

		private void OnConfirmButton ()
		{
			// Listeners are removed before the command runs, so a second tap cannot confirm twice.
			// AddListeners is handed to the command as a callback, so the command decides whether
			// the buttons come back.
			RemoveListeners ();

			InjectionFactory
				.Create<ConfirmPlacementIsoItemCommand> (
					isoItem,
                    new Action(AddListeners)
				)
				.Execute ();
		}

		private void OnCancelAction ()
		{
			RemoveListeners ();

			InjectionFactory
				.Create<CancelPlacementIsoItemCommand> (
					isoItem
				)
				.Execute ();
		}
	}
}
