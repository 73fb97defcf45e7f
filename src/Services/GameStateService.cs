/*
 * Owns the loaded GameState and brackets each change in a counted transaction: the first
 * StartTransaction calls Assert.StartWrite and the last FinishTransaction calls
 * Assert.FinishWrite, so nested calls share one write window. Save persists through the proxy only
 * when the outermost transaction ends and serialising is allowed, while ManipulateGameState
 * changes without saving. A Save whose action throws stops serialising until ResumeSerialising is
 * called. Load fills the state that later saves write.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using Alsanor.Adv5.Core;
using UnityEngine;
using Alsanor.Coroutines;
using Alsanor.Services.SBS;
using Log = NLog.Log;
using NLog;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    public class GameStateService : IGameStateService
    {
        #region fields

        private readonly Log Log = Log.Logger<GameStateService>();

        [Inject]
        public IPersistenceStoreProxy PersistenceStoreProxy { private get; set; }

        [Inject]
        public LifeCycleService LifeCycleService { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        [Inject]
        public ProfileStateService ProfileStateService { private get; set; }

        private GameState gameState;

        /// <summary>
        /// Starts true; cleared by StopSerialising and set again only by ResumeSerialising.
        /// </summary>
        private bool canSerialise;
        /// <summary>
        /// Depth of nested transactions; the write bracket is open while it is above 0.
        /// </summary>
        private int transactionCounter;
        private bool isRegistered;

        #endregion

        #region constructors and destructors
        public GameStateService()
        {
            this.canSerialise = true;
        }
        #endregion

        #region public methods
        public void RegisterLifeCycleEvent()
        {
            ErrorAnalyticsService.AddBreadcrumb("game state service: register life cycle event");
            // Registering twice would force-save twice on each background event, so a repeat call
            // only logs a warning.
            if (!isRegistered)
            {
                isRegistered = true;

                LifeCycleService.OnEnterBackground += () =>
                {
                    ForceSaveGameState();
                };
            }
            else
            {
                Log.Warn("GameStateService is already initialized!");
            }
            
        }

        public IEnumerator<GameState> Load()
        {
            ErrorAnalyticsService.AddBreadcrumb("load game state");
            // The transaction stays open until the loaded state has been stored, keeping the write
            // bracket open across the load.
            StartTransaction();

            PersistenceStoreProxy.Init();

            string userId = Authentication.GetUserContext().user_id;
            return PersistenceStoreProxy.LoadGameState(userId)
                .ContinueWith(gameState =>
                {
                    this.gameState = gameState.Value;
                    FinishTransaction();
                    return this.gameState;
                });
        }

        public void Save(Action transaction) {
            StartTransaction();
            try
            {
                transaction();
            }
            catch (Exception inner)
            {
                // Closes the bracket and blocks further saves so that state changed partway is not
                // persisted, then rethrows.
                FinishTransaction();
                StopSerialising();
                throw inner;
            }
            FinishTransaction();
            // Example: a Save inside another Save brings the counter from 2 to 1, so nothing is
            // written; the outer Save brings it to 0 and writes once.
            if (canSerialise && transactionCounter == 0)
            {
                PersistenceStoreProxy.SaveGameState(gameState).StartAndCatch();
            }
        }

        public void ManipulateGameState(Action transaction) {
            StartTransaction();
            transaction();
            FinishTransaction();
        }

        public Future<bool> ForceSaveGameState()
        {
            // PlayerPrefs is flushed even when serialising is stopped; in that case the game state
            // is not saved and the result resolves to false.
            PlayerPrefs.Save();
            if (canSerialise)
            {
                ProfileStateService.Update(gameState);
                return PersistenceStoreProxy.ForceSaveGameState(gameState).StartAndCatch();
            }
            return Coroutines.Coroutines.Start(Coroutines.Coroutines.Yield(false));
        }

        public void ResumeSerialising()
        {
            canSerialise = true;
        }

        public void StopSerialising()
        {
            PersistenceStoreProxy.StopSerialising();
            canSerialise = false;
        }

        public IEnumerator<bool> ResetUser()
        {
            return PersistenceStoreProxy.ResetUser();
        }

        public string GameStateToFormattedJson()
        {
            return JsonConvert.SerializeObject(gameState, Formatting.Indented);
        }
        #endregion

        #region private methods
        private void StartTransaction()
        {
            if (transactionCounter == 0)
            {
                Assert.StartWrite();
            }
            transactionCounter++;
        }

        private void FinishTransaction()
        {
            transactionCounter--;
            if (transactionCounter == 0)
            {
                Assert.FinishWrite();
            }
        }
        #endregion
    }
}
