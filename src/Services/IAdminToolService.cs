using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The server's admin tool, through which support changes a player's game.
    /// </summary>
    public interface IAdminToolService
    {
        /// <summary>
        /// Applies what support has queued for the player; ends with whether the game state
        /// changed, in which case the game has to restart in it.
        /// </summary>
        IEnumerator<bool> ApplyPendingCommands();
    }
}
