/*
 * Shows the context menu for a region item. Display looks up the region config at the item's
 * origin, writes the title and a line with the star requirement, wires the buttons and shows the
 * view. The popup button opens the region unlock popup additively with the item and the button's
 * rect. Cancel and back remove the listeners and deselect. Update does nothing, so the star count
 * stays as it was read at Display.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuRegionViewController : IContextMenuStateController, IDisposable
	{
		private ContextMenuRegionView view;

		private IsoItemState isoItem;
		private RegionConfig regionConfig;
		private bool isBackButtonActive;

		[Inject]
		public InjectionFactory InjectionFactory { get; set; }

		[Inject]
		public LocalisationService LocalisationService { get; set; }

		[Inject]
		public RegionConfigService RegionConfigService { get; set; }

		[Inject]
		public PopupLoader PopupLoader { get; set; }

		[Inject]
		public SceneStateService SceneStateService { get; set; }

		public ContextMenuRegionViewController (ContextMenuRegionView view)
		{
			this.view = view;
		}

		public void Display (IsoItemState isoItem)
		{
			this.isoItem = isoItem;
			regionConfig = RegionConfigService.ConfigAt (isoItem.Origin);

			InitTexts ();
			AddListeners ();

			view.gameObject.SetActive (true);
		}

		private void InitTexts ()
		{
			int requiredStars = regionConfig.RequiredStars;
			// Clamped so the shown progress never exceeds the requirement. With 12 stars owned and
			// 10 required, amount is 10 and stars_needed is 10; with 4 owned, amount is 4.
			int starsInScene = Mathf.Min (requiredStars, SceneStateService.TotalStars);

			view.TitleText.text = LocalisationService.GetText ("iso.context.region_ready_title");
			view.BodyText.text = LocalisationService.GetText (
				"iso.context.region_requirements_stars",
				"amount", starsInScene,
				"stars_needed", requiredStars,
				"icon_stars", TextMeshProConstants.Stars.ToFormattedString ());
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

		void AddListeners ()
		{
			view.PopupButton.onClick.AddListener (OnPopupButton);
			view.CancelButton.onClick.AddListener (OnCancelAction);

			isBackButtonActive = true;
		}

		void RemoveListeners ()
		{
			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		void OnPopupButton ()
		{
			PopupLoader.Load<RegionUnlockPopupRoot, RegionUnlockPopupController> (
				loadMode: UnityEngine.SceneManagement.LoadSceneMode.Additive, 
				controllerAction: (controller) =>
					controller.Init (isoItem, view.PopupButton.GetComponent<RectTransform> ())
			);
		}

		void OnCancelAction ()
		{
			RemoveListeners ();
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}
	}
}
