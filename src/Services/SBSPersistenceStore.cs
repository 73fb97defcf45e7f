/*
 * Stores the game state as JSON in the "game_state" bucket of the key-value store. Loading reads
 * the bucket for a user id and retries networking failures with longer timeouts. It then turns an
 * empty bucket into a new default state from config and any other result into the deserialized
 * state. Saving and resetting write JSON to the same bucket with format version 1, passing
 * HandleMergeConflict to settle a conflicting write. Every write reports only its Success flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;
using Alsanor.Services.Core.Data;
using Alsanor.Services.Core.Exceptions;
using Alsanor.Services.KeyValueStore;
using Alsanor.Services.SBS;

namespace Alsanor.Adv5.Services
{
    public class SBSPersistenceStore : IPersistenceStore
    {
        private const string GameStateBucket = "game_state";

        private const int FormatVersion = 1;
        private readonly NLog.Log Log = NLog.Log.Logger<SBSPersistenceStore>();

        [Inject]
        public IConfigProvider ConfigProvider { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public void Init()
        {
        }

        public IEnumerator<OptionalResult<GameState>> LoadGameState(string userId)
        {
            Log.Info("Read SBS game state: {0}", userId);
            // Reads with timeout 5, then 10, then 15. The two inner handlers retry only after a
            // networking failure and rethrow anything else. The outermost handler turns a
            // networking failure that survives all three attempts into CustomNetworkException and
            // any other error into CustomException. On success the result is never None: an empty
            // bucket yields a default state.
            return Coroutines.Coroutines.ContinueWith(
                Coroutines.Coroutines.Catch(
                    Coroutines.Coroutines.Catch(
                        Coroutines.Coroutines.Catch(
                            LoadFromKeyValueStore(5, userId),
                            (exception) => CatchAndRetry(exception, "2/3", 10, userId)),
                        (exception) => CatchAndRetry(exception, "3/3", 15, userId)),
                    (exception) => HandleException(exception)),
                (result) => ReadData(result)
            );
        }

        public IEnumerator<bool> SaveGameState(GameState gameState)
        {
            return WriteData(gameState);
        }

        public IEnumerator<bool> ResetUser()
        {
            Log.Info("Reset User");
            // Reset overwrites the bucket with an empty JSON object and uses the same conflict
            // handler as a normal save.
            return Coroutines.Coroutines.ContinueWith(
                KeyValueStore.WriteJsonToBucket(GameStateBucket, "{}", FormatVersion, HandleMergeConflict),
                (writeResult) => writeResult.Success
            );
        }

        private IEnumerator<SbsReadResult> CatchAndRetry(Exception exception, string retryCount, int timeout, string userId)
        {
            if (exception is SbsNetworkingRequestFailedException)
            {
                var message = string.Format("Timeout while reading game state, retry {0}", retryCount);
                Log.Debug(message);
                ErrorAnalyticsService.AddBreadcrumb(message);
                return LoadFromKeyValueStore(timeout, userId);
            }

            throw exception;
        }

        private IEnumerator<SbsReadResult> HandleException(Exception exception)
        {
            if (exception is SbsNetworkingRequestFailedException)
            {
                throw new CustomNetworkException(exception);
            }

            throw new CustomException(exception);
        }

        private IEnumerator<SbsReadResult> LoadFromKeyValueStore(int timeout, string userId)
        {
            return KeyValueStore.ReadFromBucket(GameStateBucket, userId, timeout);
        }

        private ISbsData HandleMergeConflict(ISbsData myData, ISbsData serverData)
        {
            Assert.StartWrite();
            
            var remoteState = JsonConvert.DeserializeObject<GameState>(serverData.Data);
            var localState = JsonConvert.DeserializeObject<GameState>(myData.Data);

            Assert.FinishWrite();
            
            // The write is refused only when all four conditions hold. For example, a remote state
            // that is newer and stamped by device B, against a local state from device A, throws
            // the merge error popup. The same times with matching or missing device ids let the
            // local data overwrite the server.
            if (remoteState.MetaState.LastModified > localState.MetaState.LastModified
			    && !remoteState.MetaState.AlsanorDeviceId.IsNullOrEmpty()
			    && !localState.MetaState.AlsanorDeviceId.IsNullOrEmpty()
                && remoteState.MetaState.AlsanorDeviceId != localState.MetaState.AlsanorDeviceId)
            {
                var exception = new Exception("Tried to overwrite the remote game state with an older version.");
                throw new CustomException(exception, "popup.identity.merge_error.title", "popup.identity.merge_error.body", "popup.identity.merge_error.button");
            }

            // In every case that does not throw, the local data is kept over the server's.
            return myData;
        }

        private OptionalResult<GameState> ReadData(SbsReadResult result)
        {
            var remoteState = DeserializeRemoteState(result);
            return OptionalResult.Some(remoteState);
        }

        private GameState DeserializeRemoteState(SbsReadResult result)
        {
            if (result.IsEmpty())
            {
                Log.Info("new user");
                // A new user starts from the "default_game_state" config, with its creation time
                // set to the scheduler's current UTC time.
                var gameStateString = ConfigProvider.GetConfig("default_game_state").ToString();
                GameState defaultGameState = JsonConvert.DeserializeObject<GameState>(gameStateString);
                defaultGameState.MetaState.UserCreated = Scheduler.UtcNow;
                return defaultGameState;
            }
            else
            {
                return JsonConvert.DeserializeObject<GameState>(result.Data.Data);
            }
        }

        private IEnumerator<bool> WriteData(GameState gameState)
        {
            Log.Info("Save to SBS");
            // The whole state is serialized on each save; the write's result is reduced to its
            // Success flag.
            var data = JsonConvert.SerializeObject(gameState);
            return Coroutines.Coroutines.ContinueWith(
                KeyValueStore.WriteJsonToBucket(GameStateBucket, data, FormatVersion, HandleMergeConflict),
                (writeResult) => writeResult.Success
            );
        }
    }
}
