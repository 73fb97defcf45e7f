/*
 * Shows the context menu for a decoration. Display fills in the name and the flower count of the
 * current level, and it shows the sell button only when the item's config allows selling. It then
 * wires close and sell. Close and back remove the listeners and run a deselection command. Sell
 * opens the sell popup additively and hands it the item, its sell price and the sell button's
 * rect. Hide deactivates the view and removes the listeners through Dispose.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuDecorationsViewController : IContextMenuStateController, IDisposable
	{
		private readonly ContextMenuDecorationsView view;

		private IsoItemState isoItem;
		private bool isBackButtonActive;

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public PopupLoader PopupLoader { private get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		[Inject]
		public IsoItemStateService IsoItemStateService { get; set; }

		public ContextMenuDecorationsViewController (ContextMenuDecorationsView view)
		{
			this.view = view;
		}

		public void Dispose ()
		{
			RemoveListeners ();
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			InitTexts ();
			InitButtons ();

			AddListeners ();
			view.gameObject.SetActive (true);
		}

		public void Update ()
		{

		}

		public void OnBackButton ()
		{
			if (isBackButtonActive) {
				OnCloseAction ();
			}
		}

		public void Hide ()
		{
			view.gameObject.SetActive (false);
			Dispose ();
		}

		private void InitTexts ()
		{
			view.TitleText.text = LocalisationService.GetIsoItemName (isoItem.Id);
			view.FlowersText.text = LocalisationService.GetText (
				"iso.context.flowers",
				"icon_flowers", TextMeshProConstants.FlowersContext.ToFormattedString (),
				"amount", isoItem.CurrentLevelConfig ().Flowers
			);
		}

		private void InitButtons ()
		{
			// Only the button's visibility depends on canBeSold; AddListeners attaches the sell
			// listener either way.
			view.SellButton.gameObject.SetActive (isoItem.Config.Behaviour.canBeSold);
		}

		private void AddListeners ()
		{
			view.SellButton.onClick.AddListener (OnSellButton);
			view.CloseButton.onClick.AddListener (OnCloseAction);
			isBackButtonActive = true;
		}

		private void RemoveListeners ()
		{
			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		private void OnCloseAction ()
		{
			RemoveListeners ();
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}

		private void OnSellButton ()
		{
			// The item, the price and the rect go through controllerAction, so they are read when
			// the loaded popup's controller is set up, not when the menu opened.
			PopupLoader
				.Load<SellIsoItemPopupRoot, SellIsoItemPopupController> (
					loadMode: UnityEngine.SceneManagement.LoadSceneMode.Additive,
					controllerAction: (controller) => controller.Init (
						isoItem,
						IsoItemStateService.GetSellPrice (isoItem),
						view.SellButton.GetComponent<RectTransform> ()
					)
				);
		}
	}
}
