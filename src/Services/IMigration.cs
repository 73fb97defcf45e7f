namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// One step that brings a game state saved by an older client up to date.
	/// </summary>
	public interface IMigration
	{
		void Migrate(GameState gameState);
	}
}
