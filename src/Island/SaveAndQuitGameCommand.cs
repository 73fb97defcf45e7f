/*
 * Forces a game-state save, waits for it to finish, and then quits the application.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
	public class SaveAndQuitGameCommand : ICommand
	{
		public SaveAndQuitGameCommand()
		{
		}

		[Inject] public IGameStateService GameStateService { get; private set; }

		public void Execute()
		{
			// Quit runs only after the forced save coroutine has completed; StartAndCatch starts
			// the chain without blocking Execute.
			Coroutines.Coroutines.ContinueWith(GameStateService.ForceSaveGameState().Await(),
				() =>
				{
					Quit();
				}).StartAndCatch();
		}

		private void Quit()
		{
			Application.Quit();
		}
	}
}
