/*
 * Changes the user's language and reloads. The ISO code is written into settings inside a
 * GameStateService.Save call, the game state is force-saved, and then the hard reload scene is
 * loaded in Single mode, replacing the current scene.
 */
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Settings
{
	public class UpdateLanguageAndReloadCommand : ICommand
	{
		readonly string language;

		public UpdateLanguageAndReloadCommand(string language)
		{
			this.language = language;
		}

		[Inject]
		public LocalisationService LocalisationService { private get; set; }
		[Inject]
		public SettingsStateService SettingsStateService { private get; set; }
		[Inject]
		public SceneLoader SceneLoader { private get; set; }
		[Inject]
		public IGameStateService GameStateService { private get; set; }

		readonly NLog.Log Log = NLog.Log.Logger<UpdateLanguageAndReloadCommand>();

		public void Execute()
		{
			Log.Info("setting language to " + language);
            GameStateService.Save(() =>
			{
				SettingsStateService.SetUserLanguageIsoCode(language);
			});

            // Runs before the reload is started, so the save is requested while this scene is
            // still loaded.
            GameStateService.ForceSaveGameState();

            // reload all assets
			Coroutines.Coroutines.Start<HardReloadController>(SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false));
		}
	}
}
