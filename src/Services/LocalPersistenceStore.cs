/*
 * Persists one player's game state as a JSON file on the device. Init takes the user id from the
 * authentication context and fixes the file path, so it must run before any load, save or reset.
 * The load, save and reset methods are iterator methods, so no file work happens until the caller
 * advances the enumerator; each then yields exactly one value. Load returns None when there is no
 * file or the file cannot be read, and save and reset report failure as false instead of throwing.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public class LocalPersistenceStore : IPersistenceStore
    {
        private readonly NLog.Log Log = NLog.Log.Logger<LocalPersistenceStore>();
        
        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }
        
        /// <summary>
        /// Full path of this user's file, set only by Init; every read, write and delete goes
        /// through it.
        /// </summary>
        private string storageFile;

        public void Init()
        {
            var userId = Alsanor.Services.SBS.Authentication.GetUserContext().user_id;
            // The file is named after the user id, for example a user id of 42 gives "42.json"
            // inside the persistent data folder's "Assets" directory.
            storageFile = Path.Combine(GetCachePath(), string.Format("{0}.json", userId));
            Log.Debug("Initialized local persistence store with: {0}", storageFile);
        }

        public IEnumerator<OptionalResult<GameState>> LoadGameState(string userId)
        {
            // The file is picked by the user id captured in Init, so the argument here only
            // appears in the log.
            Log.Info("Read local game state. User id: {0} is ignored.", userId);

            GameState gameState = null;
            if (File.Exists(storageFile))
            {
                // Any read or parse failure is swallowed, so a damaged file behaves like a missing
                // one and the caller can fall back to another store.
                try
                {
                    Log.Debug("Read local game state");
                    var jsonString = File.ReadAllText(storageFile);
                    gameState = JsonConvert.DeserializeObject<GameState>(jsonString);
                }
                catch
                {
                    Log.Debug("Local game state corrupted, falling back to sbs");
                    ErrorAnalyticsService.AddBreadcrumb("local game state corrupted, falling back to sbs");
                    gameState = null;
                }
            }
			
            Log.Debug("Local game state {0}", gameState);
            // JSON that deserializes to null, such as the literal "null", also ends up as None
            // here.
            yield return gameState != null ? OptionalResult.Some(gameState) : (OptionalResult<GameState>)OptionalResult.None;
        }

        /// <summary>
        /// Serialization and the write happen only when the enumerator is first advanced, not when
        /// this method is called.
        /// </summary>
        public IEnumerator<bool> SaveGameState(GameState gameState)
        {
            yield return SaveGameStateSync(gameState);
        }

        public IEnumerator<bool> ResetUser()
        {
            yield return ResetSync();
        }

        private bool SaveGameStateSync(GameState gameState)
        {
            try
            {
                Log.Info("Save game state locally");
                var jsonString = JsonConvert.SerializeObject(gameState);
                File.WriteAllText(storageFile, jsonString);
                return true;
            }
            catch (System.Exception e)
            {
                Log.Error("Could not save game state locally at: {0} \n{1}", storageFile, e);
                return false;
            }
        }

        private bool ResetSync()
        {
			try
            {
                // File.Delete does not throw for a file that does not exist, so resetting a user
                // with no local state still returns true.
                File.Delete(storageFile);
                return true;
			}
			catch (System.Exception e)
			{
				Log.Error("Could not clear local game state: {0}", e);
				return false;
			}
        }

        private string GetCachePath()
        {
            // The directory is created on demand, so the first write on a fresh install does not
            // fail for lack of a folder.
            string path = Application.persistentDataPath + "/Assets/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }
    }
}
