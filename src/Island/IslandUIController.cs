/*
 * Runs the island UI layer. It creates one controller per side button through the injection
 * factory, binds each to its view on the scene root, and forwards refresh requests to them. Init
 * shows the side buttons and builds every controller before the base init, so the Update, Refresh
 * and Activate methods depend on Init having run. Visibility works two ways: Display and Hide set
 * the alpha of the whole canvas, while ShowSideUI and HideSideUI set the button animators and
 * IsActive. SetupFloatingText gives the floating text view and both cameras to the shared floating
 * text controller.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class IslandUIController : SceneController<IslandUIController, IslandUIRoot>
	{
		/// <summary>
		/// Hashed once for the animator bool that shows or hides a side button.
		/// </summary>
		public static readonly int VisibleParameter = UnityEngine.Animator.StringToHash ("visible");

		private ShopButtonViewController shopButtonViewController;
		private SeasonalButtonViewController seasonalButtonViewController;
		private PlayButtonViewController playButtonViewController;
		private StarBoxButtonViewController starBoxButtonViewController;
		private SettingsButtonViewController settingsButtonViewController;
		private WelcomeOfferButtonViewController welcomeOfferButtonViewController;
		private PhotobookButtonViewController photobookButtonViewController;
		private FullscreenButtonViewController fullscreenButtonViewController;
		[Inject] public HudViewControllerService HudViewControllerService { private get; set; }
		[Inject] public FloatingTextController FloatingTextController { private get; set; }

		/// <summary>
		/// True after ShowSideUI and false after HideSideUI; Display and Hide do not change it.
		/// </summary>
		public bool IsActive { get; private set; }

		public override IEnumerator Init()
		{
			// The visible flag is set before the controllers exist; only animators on active
			// objects receive it.
			ShowSideUI ();
			InitShopButtonViewController ();
			InitStarboxViewController ();
			InitSeasonalButtonViewController();
			InitPlayButtonViewController();
			InitSettingsButtonViewController();
			InitWelcomeOfferButtonViewController();
			InitPhotobookButtonViewController ();
			InitFullscreenButtonViewController ();

			return base.Init();
		}

		public void ActivateWelcomeOffer()
		{
			welcomeOfferButtonViewController.Activate ();
		}

		public override void Dispose()
		{
			shopButtonViewController.SafeDispose ();
			seasonalButtonViewController.SafeDispose ();
			playButtonViewController.SafeDispose ();
			starBoxButtonViewController.SafeDispose ();
			settingsButtonViewController.SafeDispose ();
			welcomeOfferButtonViewController.SafeDispose ();
			photobookButtonViewController.SafeDispose ();
			fullscreenButtonViewController.SafeDispose ();

			base.Dispose();
		}

		public void UpdateSeasonalProgressButton()
		{
			seasonalButtonViewController.UpdateProgress ();
		}

		public void UpdateShopNotifications()
		{
			shopButtonViewController.Refresh ();
		}

		public void UpdatePhotobookButton()
		{
			photobookButtonViewController.Refresh ();
		}

		public void UpdateStarboxNotifications()
		{
			starBoxButtonViewController.Refresh ();
		}

		public void UpdatePlayButtonNotifications()
		{
			playButtonViewController.Refresh();
		}

		public void Display()
		{
			// Only alpha changes, so the group's raycast and interactable settings stay as
			// configured.
			SceneRoot.CanvasGroup.alpha = 1;
		}

		public void Hide()
		{
			SceneRoot.CanvasGroup.alpha = 0;
		}

		public void RefreshSales()
		{
			welcomeOfferButtonViewController.Refresh ();
		}

		private void InitShopButtonViewController()
		{
			shopButtonViewController = InjectionFactory.Create<ShopButtonViewController> ();
			shopButtonViewController.Init (SceneRoot.ShopButton);
		}

		private void InitStarboxViewController()
		{
			starBoxButtonViewController = InjectionFactory.Create<StarBoxButtonViewController>();
			starBoxButtonViewController.Init (SceneRoot.StarBoxButton);
		}

		private void InitSeasonalButtonViewController()
		{
			seasonalButtonViewController = InjectionFactory.Create<SeasonalButtonViewController>();
			seasonalButtonViewController.Init();
			// This controller's Init takes no view; instead it is bound to its button through the
			// HUD service under the Seasonal resource and the island group.
			HudViewControllerService.RegisterController (Core.ResourceType.Seasonal, seasonalButtonViewController, SceneRoot.SeasonalButton, HudGroupType.Island);
		}

		private void InitPlayButtonViewController()
		{
			playButtonViewController = InjectionFactory.Create<PlayButtonViewController>();
			playButtonViewController.Init (SceneRoot.PlayButton);
		}

		private void InitSettingsButtonViewController()
		{
			settingsButtonViewController = InjectionFactory.Create<SettingsButtonViewController> ();
			settingsButtonViewController.Init (SceneRoot.SettingsButton);
		}

		private void InitWelcomeOfferButtonViewController()
		{
			welcomeOfferButtonViewController = InjectionFactory.Create<WelcomeOfferButtonViewController>();
			welcomeOfferButtonViewController.Init(SceneRoot.WelcomeOfferButton);
		}

		private void InitPhotobookButtonViewController()
		{
			photobookButtonViewController = InjectionFactory.Create<PhotobookButtonViewController>();
			// The photobook controller is bound to the root's JournalButton view.
			photobookButtonViewController.Init(SceneRoot.JournalButton);
		}

		private void InitFullscreenButtonViewController()
		{
			fullscreenButtonViewController = InjectionFactory.Create<FullscreenButtonViewController>();
			fullscreenButtonViewController.Init(SceneRoot.FullscreenButton);
		}

		public void HideSideUI()
		{
			IsActive = false;
			foreach (var animator in SceneRoot.ButtonAnimators) {
				// Animators on inactive objects are skipped and keep whatever visible value they
				// had before.
				if (animator.gameObject.activeSelf) {
					animator.SetBool (VisibleParameter, false);
				}
			}
		}

		public void ShowSideUI()
		{
			IsActive = true;
			foreach (var animator in SceneRoot.ButtonAnimators) {
				if (animator.gameObject.activeSelf) {
					animator.SetBool (VisibleParameter, true);
				}
			}
		}

		public void SetupFloatingText (UnityEngine.Camera isoCamera)
		{
			// The UI camera is the canvas's world camera. This must run before any floating text
			// spawns, because the controller reads the view set here.
			FloatingTextController.Init (SceneRoot.FloatingTextView, isoCamera, SceneRoot.Canvas.worldCamera);
		}
	}
}
