using System.Collections.Generic;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// A place the game state is read from and written to, such as the device or the server.
    /// </summary>
    public interface IPersistenceStore
    {
        void Init();

        IEnumerator<OptionalResult<GameState>> LoadGameState(string userId);

        IEnumerator<bool> SaveGameState(GameState gameState);

        IEnumerator<bool> ResetUser();
    }
}
