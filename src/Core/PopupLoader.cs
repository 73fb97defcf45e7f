using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Shows popups one after another: each Load joins a queue, and an entry's popup is loaded only
    /// once the popup before it has closed (its root is inactive or gone).
    /// </summary>
    public class PopupLoader
    {
        private readonly Queue<Func<IEnumerator>> entries = new Queue<Func<IEnumerator>>();
        private Future running;
        /// <summary>
        /// Popups open now; one asked for while another is open comes from that popup (the
        /// language list from the settings, the store from the star box) and shows over it at once.
        /// </summary>
        private int openPopups;

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        /// <summary>
        /// Queues the popup of TRoot. controllerAction gets the controller once the scene is loaded
        /// (and initialised, unless customInit is set); with awaitClose the next popup waits until
        /// this one has closed, otherwise only until controllerAction has ended.
        /// </summary>
        public void Load<TRoot, TCtrl>(LoadSceneMode loadMode = LoadSceneMode.Additive, bool customInit = false,
            Func<TCtrl, IEnumerator> controllerAction = null, bool awaitClose = true)
            where TRoot : SceneRoot
            where TCtrl : ISceneController
        {
            Enqueue(() => Show<TRoot, TCtrl>(loadMode, customInit, controllerAction, awaitClose));
        }

        /// <summary>
        /// Queues an additive popup that the action initialises itself.
        /// </summary>
        public void Load<TRoot, TCtrl>(Func<TCtrl, IEnumerator> controllerAction)
            where TRoot : SceneRoot
            where TCtrl : ISceneController
        {
            Load<TRoot, TCtrl>(LoadSceneMode.Additive, true, controllerAction);
        }

        /// <summary>
        /// Like Load, with an action that runs at once on the controller.
        /// </summary>
        public void LoadAction<TRoot, TCtrl>(LoadSceneMode loadMode, bool customInit, Action<TCtrl> controllerAction)
            where TRoot : SceneRoot
            where TCtrl : ISceneController
        {
            Load<TRoot, TCtrl>(loadMode, customInit, controller =>
            {
                controllerAction(controller);
                return Coroutines.Coroutines.Empty();
            });
        }

        /// <summary>
        /// Whether a popup is showing or waiting to be shown.
        /// </summary>
        public bool HasEntries()
        {
            return entries.Count > 0 || (running != null && !running.IsCompleted);
        }

        private void Enqueue(Func<IEnumerator> entry)
        {
            if (openPopups > 0)
            {
                entry().Catch(e => UnityEngine.Debug.LogException(e)).StartAndCatch();
                return;
            }

            entries.Enqueue(entry);
            if (running == null || running.IsCompleted)
            {
                running = ShowAll().StartAndCatch();
            }
        }

        private IEnumerator ShowAll()
        {
            while (entries.Count > 0)
            {
                yield return entries.Peek()().Catch(e => UnityEngine.Debug.LogException(e));
                entries.Dequeue();
            }
        }

        /// <summary>
        /// The popup counts as open from its load on, while its action runs too. A popup scene
        /// loaded here (no sub-scene that stays loaded) goes once it has closed, so the next opening
        /// loads it afresh and its controller adds its listeners once.
        /// </summary>
        private IEnumerator Show<TRoot, TCtrl>(LoadSceneMode loadMode, bool customInit, Func<TCtrl, IEnumerator> controllerAction, bool awaitClose)
            where TRoot : SceneRoot
            where TCtrl : ISceneController
        {
            bool unloadOnClose = !SceneLoader.HasRootLoaded(typeof(TRoot));
            return SceneLoader.Load<TCtrl>(typeof(TRoot), loadMode, customInit)
                .ContinueWith(controller =>
                {
                    openPopups++;
                    var action = (controllerAction != null ? controllerAction(controller) : Coroutines.Coroutines.Empty())
                        .CatchAndThrow(e => openPopups--);
                    var closed = AwaitClose(typeof(TRoot), controller, unloadOnClose);
                    return awaitClose ? action.ContinueWith(() => closed) : action.ContinueWith(() => { closed.StartAndCatch(); });
                });
        }

        private IEnumerator AwaitClose(Type rootType, ISceneController controller, bool unload)
        {
            var root = controller.GetSceneRoot();
            while (root != null && root.gameObject.activeInHierarchy)
            {
                yield return null;
            }
            openPopups--;
            if (unload)
            {
                SceneLoader.Unload(rootType);
            }
        }
    }
}
