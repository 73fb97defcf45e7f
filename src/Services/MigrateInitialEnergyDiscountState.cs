/*
 * Migration that sets the tutorial's energy discount state to None on every state it processes.
 */
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.Services
{
	public class MigrateInitialEnergyDiscountState : IMigration
	{
		public void Migrate(GameState gameState)
		{
			gameState.UserState.Tutorial.EnergyDiscountState = FunnelEnergyDiscountState.None;
		}
	}
}
