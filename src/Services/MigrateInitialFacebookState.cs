/*
 * Migration that, for players whose Facebook user id is null or empty, makes the Facebook reward
 * available and sets the connect reminder count to zero.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class MigrateInitialFacebookState : IMigration 
	{
		public void Migrate(GameState gameState)
		{
			FacebookState state = gameState.UserState.SocialState.FacebookState;
			if (state.FbUserId.IsNullOrEmpty())
			{
				state.FbRewardAvailable = true;
				state.FbConnectReminderCount = 0;
			}
		}
	}
}
