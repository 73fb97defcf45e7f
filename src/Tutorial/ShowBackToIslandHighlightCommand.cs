/*
 * Adds a button highlight effect to the island button on the highscore screen through
 * SpriteEffectFactory.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;


namespace Alsanor.Adv5.Tutorial
{
	public class ShowBackToIslandHighlightCommand : ICommand
	{
		[Inject]
		public SceneHighscoreController SceneHighscoreController { private get; set; }


		public ShowBackToIslandHighlightCommand()
		{
		}


		public void Execute()
		{
			SpriteEffectFactory.AddButtonHighlight(SceneHighscoreController.SceneRoot.IslandButton.gameObject);
		}
	}
}
