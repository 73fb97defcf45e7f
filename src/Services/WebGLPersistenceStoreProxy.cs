/*
 * Sits in front of an SBSPersistenceStore created in Init, which must run before any load or save.
 * Ordinary saves are delayed: each call stores the latest game state, and one save runs two
 * seconds after the last call, waiting first for any save still in flight. Forced saves, loads and
 * user resets cancel a pending delayed save and go to the store at once.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public class WebGLPersistenceStoreProxy : PersistenceStoreProxy, IPersistenceStoreProxy, IPersistenceStore, IDisposable
    {
        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        private IPersistenceStore sbsPersistenceStore;
        private Future<bool> future;
        private Stack<Action> saveStack;
        private IDisposable saveDelayedAction;
        private GameState gameStateToSave;

        public void Init()
        {
            saveStack = new Stack<Action>();
            sbsPersistenceStore = InjectionFactory.Create<SBSPersistenceStore>();
            sbsPersistenceStore.Init();
        }

        public void Dispose()
        {
            saveDelayedAction.SafeDispose();
            future.SafeDispose();
        }

        public new IEnumerator<OptionalResult<GameState>> LoadGameState(string userId)
        {
            saveDelayedAction.SafeDispose();
            saveStack.Clear();
            return sbsPersistenceStore.LoadGameState(userId);
        }

        public IEnumerator<OptionalResult<GameState>> LoadRemoteGameState(string userId)
        {
            Assert.StartWrite();
            // StartWrite is called before the load and FinishWrite when its result arrives, so the
            // pair brackets the remote load.
            return sbsPersistenceStore.LoadGameState(userId).ContinueWith(state =>
            {
                Assert.FinishWrite();
                return state;
            });
        }

        public new IEnumerator<bool> SaveGameState(GameState gameState)
        {
            saveDelayedAction.SafeDispose();
            gameStateToSave = gameState;
            // Each call restarts the two-second timer, so calls closer together than that collapse
            // into one save of the last state passed. True is returned before anything is written.
            saveStack.Push(Save);
            saveDelayedAction = Scheduler.Schedule(GetType().Name, OnSaveDelayed, TimeSpan.FromSeconds(2));
            return Alsanor.Coroutines.Coroutines.Yield(true);
        }

        public new IEnumerator<bool> ForceSaveGameState(GameState gameState)
        {
            saveDelayedAction.SafeDispose();
            saveStack.Clear();
            UpdateMetaState(gameState);
            UpdatePlatforms(gameState);
            // The forced save's enumerator is returned directly and is not kept in future.
            return sbsPersistenceStore.SaveGameState(gameState);
        }

        public new IEnumerator<bool> ResetUser()
        {
            saveDelayedAction.SafeDispose();
            return sbsPersistenceStore.ResetUser();
        }

        public void StopSerialising()
        {
            saveDelayedAction.SafeDispose();
        }

        protected override void UpdateMetaState(GameState gameState)
        {
            // LastModified is moved back by the time-travel delta, in seconds.
            gameState.MetaState.LastModified = Scheduler.UtcNow.AddSeconds(-TimeTravelStateService.GetDeltaTime());
            gameState.MetaState.AlsanorDeviceId = FacebookService.FacebookId();
        }

        private void OnSaveDelayed()
        {
            if(saveStack.Count == 0)
            {
                return;
            }

            // Runs at most one save at a time. Extra stacked entries are dropped because Save
            // always writes gameStateToSave, and a save still running makes this method retry once
            // that save completes.
            if(future == null || future.IsCompleted)
            {
                var action = saveStack.Pop();
                saveStack.Clear();
                action();
            }
            else
            {
                future.Await().ContinueWith(OnSaveDelayed).StartAndCatch();
            }
        }

        private void Save()
        {
            UpdateMetaState(gameStateToSave);
            UpdatePlatforms(gameStateToSave);
            future = sbsPersistenceStore.SaveGameState(gameStateToSave).StartAndCatch();
        }
    }
}
