/*
 * Shows the context menu for a landmark. Display and Update redraw the texts, choose the button
 * layout from the item's landmark state at the scheduler's current time, and write the cooldown
 * text. While cooling down or while video ads are available, a timer rewrites that text once a
 * second. Both upgrade buttons deselect, hide the island side UI and open the landmark popup. At
 * max level no upgrade button, ad button or glow is shown and no timer starts.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuLandmarksViewController : IContextMenuStateController, IDisposable
	{
		private readonly ContextMenuLandmarksView view;

		private IsoItemState isoItem;
		private IDisposable scheduledUpdateAction;
		private bool isBackButtonActive;

		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

		[Inject]
		public PopupLoader PopupLoader { private get; set; }

		[Inject]
		public LocalisationService LocalisationService { private get; set; }

		[Inject]
		public IScheduler Scheduler { private get; set; }

		[Inject]
		public IVideoAdsService VideoAdsService { private get; set; }

		public ContextMenuLandmarksViewController (ContextMenuLandmarksView view)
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

			// Runs before the listeners are added and the view is activated, so the view never
			// appears with texts left over from a previous item.
			Update ();

			AddListeners ();
			view.gameObject.SetActive (true);
		}

		public void Update ()
		{
			InitTexts ();
			SetState (isoItem.GetLandmarkState (Scheduler.UtcNow));
			// Runs even when SetState stopped the timer. In those states SetState has already
			// hidden the body text this writes.
			OnTimerUpdate ();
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
				"amount", isoItem.GetFlowers ());

			view.LevelText.text = LocalisationService.GetText (
				"iso.context.upgrade_level",
				"icon_level", TextMeshProConstants.LevelContext.ToFormattedString (),
				"currentlevel", isoItem.Level.ToString (),
				"nextlevel", isoItem.Config.MaxDisplayedLevel ().ToString ()
			);
		}

		private void AddListeners ()
		{
			view.UpgradeButton.onClick.AddListener (OnUpgradeButton);
			view.UpgradeWithWatchAdButton.onClick.AddListener (OnUpgradeButton);

			view.CloseButton.onClick.AddListener (OnCloseAction);
			isBackButtonActive = true;
		}

		private void RemoveListeners ()
		{
			scheduledUpdateAction.SafeDispose ();

			view.RemoveAllButtonListeners ();
			isBackButtonActive = false;
		}

		private void OnCloseAction ()
		{
			RemoveListeners ();
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
		}

		private void OnUpgradeButton ()
		{
			InjectionFactory.Create<DeselectionCommand> ().Execute ();
			InjectionFactory.Create<HideIslandSideUICommand> ().Execute ();

			PopupLoader.Load<LandmarkPopupRoot, LandmarkPopupController> (
				loadMode: UnityEngine.SceneManagement.LoadSceneMode.Additive, 
				controllerAction: (controller) => controller.Init (isoItem)
			);
		}

		private void OnTimerUpdate ()
		{
			TimeSpan timeLeft = isoItem.GetCurrentCooldownProgressAsTimeSpan (Scheduler.UtcNow);
			view.BodyText.text = LocalisationService.GetText (
				"iso.context.landmark.time_left", 
				"time_left", LocalisationService.GetShortLocalizedTimeSpan (timeLeft)
			);
		}

		private void SetState (LandmarkState state)
		{
			// None, RenovationAvailable and ExtraShift share one layout: the plain upgrade button,
			// no body text and no ad button. CoolingDown adds the countdown text.
			// VideoAdsAvailable swaps the plain button for the ad button and glow. Any other value
			// leaves the view as it was.
			switch (state) {
			case LandmarkState.None:
			case LandmarkState.RenovationAvailable:
			case LandmarkState.ExtraShift:
				StopTimer ();

				view.UpgradeButton.gameObject.SetActive (true);
				view.BodyText.gameObject.SetActive (false);

				UpdateWatchAdButton (false);

				break;
			case LandmarkState.CoolingDown:
				StartTimer ();

				view.BodyText.gameObject.SetActive (true);
				view.UpgradeButton.gameObject.SetActive (true);
				UpdateWatchAdButton (false);

				break;
			case LandmarkState.VideoAdsAvailable:
				StartTimer ();

				view.BodyText.gameObject.SetActive (true);

				view.WatchAdGlowImage.gameObject.AddButtonHighlight ();

				view.UpgradeButton.gameObject.SetActive (false);
				UpdateWatchAdButton (true);

				break;
			}


			// Applied after the switch so it overrides whatever the state enabled. For example,
			// VideoAdsAvailable at max level ends with both upgrade buttons and the glow hidden.
			if (isoItem.HasReachedMaxLevel ()) {
                view.UpgradeButton.gameObject.SetActive(false);
                view.UpgradeWithWatchAdButton.gameObject.SetActive(false);
                view.WatchAdGlowImage.gameObject.SetActive(false);
            }
		}

		private void StartTimer ()
		{
			// At max level no timer is scheduled, so the cooldown text changes only when Update is
			// called.
			if (isoItem.HasReachedMaxLevel ()) {
				return;
			}

			scheduledUpdateAction = Scheduler.ScheduleSecond (GetType ().ToString (), OnTimerUpdate);
			// Called once right away so the text is correct before the first tick.
			OnTimerUpdate ();
		}

		private void StopTimer ()
		{
			scheduledUpdateAction.SafeDispose ();
		}

		private void UpdateWatchAdButton (bool isActive)
		{
			// Without ad support the ad button stays hidden, whatever the state asks for.
			if (!VideoAdsService.IsSupported ()) {
				view.UpgradeWithWatchAdButton.gameObject.SetActive (false);
				return;
			}

			view.UpgradeWithWatchAdButton.gameObject.SetActive (isActive);
		}
	}
}
