/*
 * A help button that opens the help FAQ on pointer down rather than on click. Init points the
 * touch receiver at OnPointerDown, OnButtonClicked deliberately does nothing, and Dispose swaps in
 * a no-op handler so the FAQ stops opening.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Alsanor.UnityFramework;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Shared;
using Alsanor.Adv5.Settings;
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.Settings
{
	public class HelpButtonViewController : HSNotificationButtonViewController
	{
		[Inject]
		public PopupLoader PopupLoader { get; private set; }

		private TouchInteractionReceiver touchInteractionReceiver;

		public void Init(NotificationButtonView view, TouchInteractionReceiver touchInteractionReceiver)
		{
			this.touchInteractionReceiver = touchInteractionReceiver;

			// Assignment replaces any earlier handler, so calling Init again does not stack up
			// repeated FAQ calls.
			this.touchInteractionReceiver.OnPointerDownAction = (PointerEventData eventData) => {};
			this.touchInteractionReceiver.OnPointerDownAction += OnPointerDown;

			base.Init(view);
		}

		public override void Dispose()
		{
			touchInteractionReceiver.OnPointerDownAction = (PointerEventData eventData) => {};
			base.Dispose();
		}

		private void OnPointerDown(PointerEventData eventData)
		{
			HelpshiftService.DisplayFAQ();
		}

		protected override void OnButtonClicked()
		{
			//Empty on purpose
		}
	}
}
