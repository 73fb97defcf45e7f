/*
 * Toggles fullscreen when the button gets a pointer down and swaps the button sprite to match.
 * Init hides the button and subscribes the handler, and Dispose unsubscribes it.
 */
using System;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class FullscreenButtonViewController : IDisposable
	{
		private FullscreenButtonView button;

		[Inject] public IFullscreenService FullscreenService { get; private set; }

		public void Init(FullscreenButtonView button)
		{
			this.button = button;

			button.gameObject.SetActive (false);
			button.TouchInteractionReceiver.OnPointerDownAction += OnFullscreenButton;
		}

		public void Dispose()
		{
			button.TouchInteractionReceiver.OnPointerDownAction -= OnFullscreenButton;
		}

		private void OnFullscreenButton(PointerEventData eventData)
		{
			if (FullscreenService.IsFullscreen ()) {
				FullscreenService.ExitFullscreen ();
				// The sprite shown is always the mode the next press will switch into.
				button.ButtonImage.sprite = button.FullscreenSprite;

			} else {
				button.ButtonImage.sprite = button.WindowSprite;
				FullscreenService.EnterFullscreen ();
			}
		}
	}
}
