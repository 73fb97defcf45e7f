/*
 * Loads the scene browser popup over the island. When it is ready, it hides the island side UI,
 * works out which chapter to show and opens the browser at that chapter. The callback passed to
 * the browser brings back the island HUD, the side UI and the play-button notifications.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Testing;

namespace Alsanor.Adv5.Island
{
	public class OpenSceneBrowserFromIslandCommand : ICommand
	{
		private readonly RectTransform origin;
		/// <summary>
		/// A value of 0 means no chapter was given; ShowSceneBrowser then uses the latest chapter.
		/// </summary>
		private int chapterNumber;

		public OpenSceneBrowserFromIslandCommand(RectTransform origin)
		{
			this.origin = origin;
		}

		public OpenSceneBrowserFromIslandCommand(RectTransform origin, int chapterNumber)
		{
			this.origin = origin;
			this.chapterNumber = chapterNumber;
		}

		[Inject] public InjectionFactory InjectionFactory { private get; set; }
		[Inject] public HudController HudController { get; set; }
		[Inject] public SceneStateService SceneStateService { private get; set; }
		[Inject] public PopupLoader PopupLoader { private get; set; }
		[Inject] public IslandUIController IslandUIController { private get; set; }

		public void Execute()
		{
			PopupLoader
				.LoadAction<SceneBrowserRoot, SceneBrowserController>(LoadSceneMode.Additive, false, ShowSceneBrowser);
		}

		private void ShowSceneBrowser(SceneBrowserController controller)
		{
			InjectionFactory.Create<HideIslandSideUICommand>().Execute();

			// The resolved chapter is written back into the field, so a later call on the same
			// instance reuses it instead of looking up the latest chapter again.
			chapterNumber = chapterNumber != 0 ? chapterNumber : SceneStateService.GetLatestChapterNumber();
			//If testing mode is enabled, navigate to either the current or the test focus chapter (whichever is lower)
			if (SceneTestingUtil.IsTestModeEnabled() && SceneTestingUtil.TryGetTestFocusChapter(out int focusChapter) &&
				focusChapter <= chapterNumber)
			{
				chapterNumber = focusChapter;
			}

			// The callback undoes the UI hiding done above: HUD, side UI and notifications.
			controller.Show(origin, chapterNumber, () =>
			{
				HudController.Display(HudGroupType.Island);
				IslandUIController.ShowSideUI();
				IslandUIController.UpdatePlayButtonNotifications();
			});
		}
	}
}
