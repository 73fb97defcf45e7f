/*
 * Migration that, for every scene, copies the clues_v1 and stars_v1 counts into Clues and Stars
 * and then zeroes the old fields.
 */
namespace Alsanor.Adv5.Services
{
	public class MigrateScenesStateForBetterCompression : IMigration {

		public void Migrate(GameState gameState)
		{
			foreach (var scene in gameState.UserState.SceneState)
			{
				var sceneState = scene.Value;
				
				sceneState.Clues = sceneState.clues_v1;
				sceneState.Stars = sceneState.stars_v1;
				
				sceneState.clues_v1 = 0;
				sceneState.stars_v1 = 0;
			}
		}
	}
}
