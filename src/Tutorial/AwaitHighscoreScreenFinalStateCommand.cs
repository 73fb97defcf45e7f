/*
 * Waits for the highscore controller's highscore sequence, returning that coroutine unchanged so
 * the caller drives it.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;


namespace Alsanor.Adv5.Tutorial
{

	public class AwaitHighscoreScreenFinalStateCommand : ICommandAsync
	{
		[Inject]
		public SceneHighscoreController SceneHighscoreController { private get; set; }

		public AwaitHighscoreScreenFinalStateCommand()
		{
		}


			public IEnumerator Execute()
		{
			return SceneHighscoreController.AwaitHighscoreSequence();
		}
	}
}
