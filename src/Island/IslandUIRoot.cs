/*
 * Scene references for the island UI: the canvas group whose alpha hides everything, the
 * side-button animators, each button's view, the floating text view and the fullscreen button, all
 * read by IslandUIController.
 */
using Alsanor.Adv5.Core;
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace Alsanor.Adv5.Island
{
	public class IslandUIRoot : SceneRoot<IslandUIRoot, IslandUIController>
	{
		public CanvasGroup CanvasGroup;

		public Animator[] ButtonAnimators;

		public NotificationButtonView SettingsButton;
		public NotificationButtonView StarBoxButton;
		public NotificationButtonView ShopButton;
		public SeasonalButtonView SeasonalButton;
		public PlayButtonView PlayButton;
		public WelcomeOfferButtonView WelcomeOfferButton;
		public NotificationButtonView JournalButton;
		public FloatingTextView FloatingTextView;
		public FullscreenButtonView FullscreenButton;
	}
}
