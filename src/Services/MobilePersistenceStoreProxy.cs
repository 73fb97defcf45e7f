using System;
using System.Collections.Generic;
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public class MobilePersistenceStoreProxy : PersistenceStoreProxy, IPersistenceStoreProxy
    {
        private readonly NLog.Log Log = NLog.Log.Logger<MobilePersistenceStoreProxy>();

		private IPersistenceStore localPersistenceStore;
		private IPersistenceStore sbsPersistenceStore;
        
		[Inject]
		public InjectionFactory InjectionFactory { private get; set; }

        /// <summary>
        /// Only the top entry is run; older pending saves are dropped, since Save always writes the
        /// latest gameStateToSave.
        /// </summary>
        private Stack<Action> saveStack = new Stack<Action>();
        private Future<bool> future = null;
        private IDisposable saveDelayedAction = null;
        private GameState gameStateToSave = null;
        private DateTime lastTimeSaved;

		public void Init()
		{
			saveStack = new Stack<Action>();
			localPersistenceStore = InjectionFactory.Create<LocalPersistenceStore>();
			localPersistenceStore.Init();

			sbsPersistenceStore = InjectionFactory.Create<SBSPersistenceStore>();
			sbsPersistenceStore.Init();

			lastTimeSaved = Scheduler.UtcNow;
		}
		
		public void Dispose()
		{
			saveStack.Clear();
			
			saveDelayedAction.SafeDispose();
            future.SafeDispose();
		}

		/// <summary>
		/// Loads the game state from multiple persistence stores.
		/// Depending on version and the availability of remote or local game state the game state will be read.
		/// </summary>
		/// <returns>The game state.</returns>
		public IEnumerator<OptionalResult<GameState>> LoadGameState(string userId)
		{
			// A pending delayed save is cancelled so it cannot write over the state being loaded.
			saveDelayedAction.SafeDispose();

			return Coroutines.Coroutines.ContinueWith(localPersistenceStore.LoadGameState(userId), (localState) =>
			{
				return Coroutines.Coroutines.ContinueWith(sbsPersistenceStore.LoadGameState(userId), (remoteState) =>
				{
					return ReadData(localState, remoteState);
				});
			});
		}

		public IEnumerator<OptionalResult<GameState>> LoadRemoteGameState(string userId)
		{
			Assert.StartWrite();

			return Coroutines.Coroutines.ContinueWith(sbsPersistenceStore.LoadGameState(userId), (state) =>
			{
				Assert.FinishWrite();
				return state;
			});
		}

		/// <summary>
		/// Saves the GameState to multiple persistence stores. 
		/// Serialisation is delayed by 15 seconds and delays only every time saving gets called (used by queue persistence command).
		/// Important to know is that the last game state version will always be saved locally.
		/// </summary>
		public IEnumerator<bool> SaveGameState(GameState gameState)
		{
			saveDelayedAction.SafeDispose();

			gameStateToSave = gameState;
			saveStack.Push(Save);

			// More than a minute since the last save saves now; otherwise each call restarts a 15
			// second timer, so a burst of calls saves once.
			if (Scheduler.UtcNow - lastTimeSaved > TimeSpan.FromMinutes(1)) 
			{
				OnSaveDelayed();
			}
			else 
			{
				saveDelayedAction = Scheduler.Schedule(GetType().Name, OnSaveDelayed, TimeSpan.FromSeconds(15));
			}
			
			return Coroutines.Coroutines.Yield(true);
		}

		/// <summary>
		/// Forces persistence store proxy to save gameState locally + remotely immediately.
		/// </summary>
		/// <returns>true for success</returns>
		/// <param name="gameState">Game state.</param>
		public IEnumerator<bool> ForceSaveGameState(GameState gameState)
		{
			saveDelayedAction.SafeDispose();
			
			UpdateMetaState(gameState);
			UpdatePlatforms(gameState);

			// The remote save enumerator is created before the local one runs; the catch rethrows
			// CustomException, so merge errors reach the caller while other failures return false.
			var saveRemotely = sbsPersistenceStore.SaveGameState(gameState);

			return Coroutines.Coroutines.Catch(
				Coroutines.Coroutines.ContinueWith(localPersistenceStore.SaveGameState(gameState), () =>
				{
					return saveRemotely;
				}), 
				(exception) =>
				{
					if (exception is CustomException)
					{
						throw exception;
					}
					return false;
				}
			);
		}
		
		public IEnumerator<bool> ResetUser()
		{
			saveDelayedAction.SafeDispose();

			// Local file is cleared first, then the server copy is reset to an empty object.
			return Coroutines.Coroutines.ContinueWith(localPersistenceStore.ResetUser(), () =>
			{
				return sbsPersistenceStore.ResetUser();
			});
		}

		public void StopSerialising()
		{
			saveDelayedAction.SafeDispose();
		}

		/// <summary>
		/// Remote always has a value, since new users get a default state; ties go to remote.
		/// </summary>
		private OptionalResult<GameState> ReadData(OptionalResult<GameState> localState, OptionalResult<GameState> remoteState)
		{
			if (localState.HasValue)
			{
				// use remote state when it is at least as new as the local one
				if (remoteState.Value.MetaState.LastModified >= localState.Value.MetaState.LastModified)
				{
                    Log.Info("Chose remote game state");
					return remoteState;
				}
				else 
				{
                    Log.Info("Chose local game state");
					return localState;
				}
			}
			else 
			{
                Log.Info("Chose remote game state, no local game state found");
				return remoteState;
			}
		}

		private void OnSaveDelayed()
		{
			if (saveStack.Count == 0)
			{
				return;
			}

			// wait until the first last call if first call was made
			if (future == null || future.IsCompleted)
			{
				Action saveStackTopMostAction = saveStack.Pop();
                // Clearing drops every older queued save so only the newest runs.
                saveStack.Clear();
                saveStackTopMostAction();
			}
			else
			{
                // delay until first call is complete
				Coroutines.Coroutines.Start(
				    Coroutines.Coroutines.ContinueWith(future.Await(), () =>
					{
						OnSaveDelayed();
                    })
                );
			}
		}

		private void Save()
		{
			// Stamped at the start, so the one minute rule counts from when a save began.
			lastTimeSaved = Scheduler.UtcNow;

			UpdateMetaState(gameStateToSave);
			UpdatePlatforms(gameStateToSave);
            
            // Local is written before remote so the device keeps the newest state even when the
            // server write fails.
            future = Coroutines.Coroutines.Catch(
				Coroutines.Coroutines.ContinueWith(localPersistenceStore.SaveGameState(gameStateToSave), () =>
				{
					return sbsPersistenceStore.SaveGameState(gameStateToSave);
				}), 
				(exception) =>
				{
					if (exception is CustomException)
					{
						throw exception;
					}
					return false;
				}
			 ).StartAndCatch();
        }
    }
}
