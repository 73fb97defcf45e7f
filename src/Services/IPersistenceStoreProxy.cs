using System;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Stands in front of the persistence stores: picks the newer state on load and delays and
    /// bundles the saves.
    /// </summary>
    public interface IPersistenceStoreProxy : IPersistenceStore, IDisposable
    {
        IEnumerator<bool> ForceSaveGameState(GameState gameState);

        void StopSerialising();
    }
}
