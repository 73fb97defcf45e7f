/*
 * Shows the photobook button only while the photobook is accessible and sets its badge count. A
 * click opens the photobook from the button's transform.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
	public class PhotobookButtonViewController : NotificationButtonViewController
	{
		[Inject] public PhotobookStateService PhotobookStateService { private get; set; }
		[Inject] public TutorialStateService TutorialStateService { private get; set; }

		public override void Init(NotificationButtonView view)
		{
			base.Init(view);
			Refresh();
		}

		public void Refresh()
		{
			button.transform.parent.gameObject.SetActive(PhotobookStateService.IsPhotobookAccessable());
			// Before the photobook tutorial has been seen the badge shows 1; after that it shows
			// the number of unfinished puzzles.
			var notificationCount = TutorialStateService.HasSeenPhotobookTutorial() ? PhotobookStateService.UnfinishedPuzzles : 1;
			notificationBadgeController.Display(notificationCount, true);
		}

		protected override void OnButtonClicked()
		{
                InjectionFactory.Create<OpenPhotobookCommand > (button.ButtonTransform).Execute();
		}
	}
}
