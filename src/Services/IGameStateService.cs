using System;
using System.Collections.Generic;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Loads the game state and writes every change to it inside a transaction, so that the
    /// state is saved only as a whole.
    /// </summary>
    public interface IGameStateService
    {
        IEnumerator<GameState> Load();

        void Save(Action transaction);

        void ManipulateGameState(Action transaction);

        Future<bool> ForceSaveGameState();

        void StopSerialising();

        void ResumeSerialising();

        IEnumerator<bool> ResetUser();

        void RegisterLifeCycleEvent();
    }
}
