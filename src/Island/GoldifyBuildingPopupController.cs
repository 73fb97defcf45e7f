/*
 * Shows the goldify building popup for one iso item. Init hides the context menus and tooltips and
 * blurs the isometry camera before the popup's base init. It then displays the popup from the
 * origin rect and wires the buttons. Every close path shows the context menu again for the same
 * item, removes the blur and brings back the tooltips. The upgrade button is visible only in the
 * CI environment.
 */
using Alsanor.Adv5.Core;
using System.Collections;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class GoldifyBuildingPopupController : PopupSceneController<GoldifyBuildingPopupController, GoldifyBuildingPopupRoot>
	{
		[Inject] public IslandContextMenuController IslandContextMenuController { get; set; }
		[Inject] public BlurController BlurController { get; set; }
		[Inject] public IslandTooltipsController IslandTooltipsController { get; set; }

		private IsoItemState isoItem;

		public IEnumerator Init (IsoItemState isoItem, UnityEngine.RectTransform origin)
		{
			this.isoItem = isoItem;
			IslandContextMenuController.HideAll ();
			IslandTooltipsController.Hide ();
			BlurController.Blur (BlurCamera.Isometry, GetType ());
			// The chained steps run in order, so the buttons are wired only after Display.
			return base.Init ().ContinueWith (() => Display (origin)).ContinueWith (() => InitButtons ());
		}

		protected override void OnCloseAction ()
		{
			IslandContextMenuController.Display (isoItem);
			BlurController.Unblur ();
			IslandTooltipsController.Display ();
			Hide ();
		}

		private void InitButtons()
		{
			SceneRoot.CloseButton.onClick.AddListener (OnCloseButton);
			// A click on the blocking background closes the popup the same way the buttons do.
			SceneRoot.BlockingBackground.onClick.AddListener ((PointerEventData eventData) => OnCloseAction ());
			SceneRoot.OkayButton.onClick.AddListener (OnOkayButton);
			SceneRoot.UpgradeButton.onClick.AddListener(OnUpgradeButton);

			var enableUpgrade = AppEnvironment.GetCurrent () == AppEnvironment.CI;
			SceneRoot.UpgradeButton.gameObject.SetActive(enableUpgrade);
		}

		private void OnCloseButton()
		{
			OnCloseAction ();
		}

		private void OnOkayButton()
		{
			OnCloseAction ();
		}

		private void OnUpgradeButton()
		{
			InjectionFactory.Create<StartUpgradeIsoItemCommand>(isoItem).Execute();
			OnCloseAction ();
			// Deselection runs after OnCloseAction has shown the context menu for the item again.
			InjectionFactory.Create<DeselectionCommand> ().Execute();
		}
	}
}
