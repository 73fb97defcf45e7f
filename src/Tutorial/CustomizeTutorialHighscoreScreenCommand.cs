/*
 * Prepares the highscore screen for the tutorial: it disables the close and replay buttons, hides
 * the HUD, and relabels the island button with localised tutorial text.
 */
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Services;


namespace Alsanor.Adv5.Tutorial
{
	public class CustomizeTutorialHighscoreScreenCommand : ICommand
	{
		readonly Log Log = Log.Logger<CustomizeTutorialHighscoreScreenCommand>();

		[Inject]
		public SceneHighscoreController SceneHighscoreController { private get; set; }

		[Inject]
		public LocalisationService LocalisationService { private get; set; }

		[Inject]
		public HudController HudController { private get; set; }

		public CustomizeTutorialHighscoreScreenCommand()
		{
		}


		public void Execute()
		{
			Log.Info("funnel: customise highscore screen");
			HideButtons();
			HideHud();
			RenameIslandButton();
		}


		void HideButtons()
		{
			// Close is removed entirely, while replay stays visible but non-interactable, with its
			// animator set to the Disabled trigger.
			SceneHighscoreController.SceneRoot.CloseButton.gameObject.SetActive(false);
			SceneHighscoreController.SceneRoot.ReplayButton.interactable = false;
			SceneHighscoreController.SceneRoot.ReplayButtonAnimator.SetTrigger("Disabled");
		}


		void HideHud()
		{
			// Hides the whole HUD scene root; a later island step turns it back on.
			HudController.SceneRoot.gameObject.SetActive(false);
		}

		void RenameIslandButton()
		{
			// Text comes from the localisation service by key, replacing whatever label the button
			// had.
			SceneHighscoreController.SceneRoot.IslandButtonText.text = LocalisationService.GetText("tutorial.ho.highscore.island_button");
		}
	}
}
