using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NLog;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Loads a scene by the type of its root (the scene of LoadingRoot is "Loading"), creates the
    /// root's controller and keeps it until the scene goes. One scene per root type is loaded at a
    /// time: loading a loaded scene again hands back its controller.
    /// </summary>
    public class SceneLoader
    {
        private const string RootSuffix = "Root";
        private const int SortingOrderStep = 20;

        private readonly Log Log = NLog.Log.Logger<SceneLoader>();

        private readonly Dictionary<Type, ISceneController> loaded = new Dictionary<Type, ISceneController>();
        private readonly HashSet<Type> pending = new HashSet<Type>();
        private int sortingOrder;

        [Inject]
        public IInjector Injector { private get; set; }

        /// <summary>
        /// Loads the scene of the root and ends with its controller. The controller's Init runs
        /// here unless customInit is set, in which case the caller runs its own Init; for a scene
        /// that is already loaded, Init runs again.
        /// </summary>
        public IEnumerator<TCtrl> Load<TCtrl>(Type root, LoadSceneMode loadSceneMode = LoadSceneMode.Single, bool customInit = false)
            where TCtrl : ISceneController
        {
            return Load(root, loadSceneMode, customInit, true).ContinueWith<ISceneController, TCtrl>(controller => (TCtrl) controller);
        }

        /// <summary>
        /// Loads a sub-scene additively; a sub-scene loaded before is kept as it is.
        /// </summary>
        public IEnumerator<ISceneController> LoadChild(Type root)
        {
            return Load(root, LoadSceneMode.Additive, false, false);
        }

        /// <summary>
        /// Disposes the root's controller and unloads its scene.
        /// </summary>
        public void Unload(Type root)
        {
            ISceneController controller;
            if (!loaded.TryGetValue(root, out controller))
            {
                return;
            }

            Release(root, controller);
            SceneManager.UnloadSceneAsync(SceneName(root));
        }

        public bool HasControllerLoaded(Type controllerType)
        {
            return GetLoadedController(controllerType) != null;
        }

        public bool HasRootLoaded(Type root)
        {
            ISceneController controller;
            return loaded.TryGetValue(root, out controller) && controller.GetSceneRoot() != null;
        }

        public ISceneController GetLoadedController(Type controllerType)
        {
            return loaded.Values.FirstOrDefault(controller => controllerType.IsInstanceOfType(controller) && controller.GetSceneRoot() != null);
        }

        /// <summary>
        /// Whether the scene of the root is loaded and its root object is active.
        /// </summary>
        public bool IsVisible<TRoot>() where TRoot : SceneRoot
        {
            ISceneController controller;
            if (!loaded.TryGetValue(typeof(TRoot), out controller))
            {
                return false;
            }

            var root = controller.GetSceneRoot();
            return root != null && root.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The Unity scene holding a root is named after the root type without "Root".
        /// </summary>
        public static string SceneName(Type root)
        {
            var name = root.Name;
            return name.EndsWith(RootSuffix) && name.Length > RootSuffix.Length ? name.Substring(0, name.Length - RootSuffix.Length) : name;
        }

        private IEnumerator<ISceneController> Load(Type root, LoadSceneMode loadSceneMode, bool customInit, bool initLoaded)
        {
            ISceneController controller = null;
            bool wasLoaded = false;
            return LoadScene(root, loadSceneMode, (result, before) =>
                {
                    controller = result;
                    wasLoaded = before;
                })
                .ContinueWith(() => customInit || (wasLoaded && !initLoaded) ? Coroutines.Coroutines.Empty() : controller.Init())
                .ContinueWith(() => controller);
        }

        private IEnumerator LoadScene(Type root, LoadSceneMode loadSceneMode, Action<ISceneController, bool> onLoaded)
        {
            if (!typeof(SceneRoot).IsAssignableFrom(root))
            {
                throw new ArgumentException(root + " is not a scene root");
            }

            // A scene that is being loaded is waited for, not loaded twice.
            while (pending.Contains(root))
            {
                yield return null;
            }

            ReleaseDestroyed();
            ISceneController controller;
            if (loaded.TryGetValue(root, out controller))
            {
                controller.SetupCanvas(NextSortingOrder());
                onLoaded(controller, true);
                yield break;
            }

            pending.Add(root);
            try
            {
                Log.Debug("load scene {0} ({1})", SceneName(root), loadSceneMode);
                if (loadSceneMode == LoadSceneMode.Single)
                {
                    // The controllers of the scenes a single load destroys go while their views are
                    // still there, as they would from the roots' OnDestroy.
                    foreach (var entry in loaded.Where(entry => entry.Value.GetSceneRoot() != null
                        && entry.Value.GetSceneRoot().GetComponents<DontDestroyOnLoad>().Length == 0).ToList())
                    {
                        Release(entry.Key, entry.Value);
                    }
                }

                yield return SceneManager.LoadSceneAsync(SceneName(root), loadSceneMode);

                // A single load destroyed the scenes before it, except those kept on load.
                ReleaseDestroyed();
                controller = CreateController((SceneRoot) UnityEngine.Object.FindObjectOfType(root));
                loaded[root] = controller;
            }
            finally
            {
                pending.Remove(root);
            }

            onLoaded(controller, false);
        }

        /// <summary>
        /// The controller's bindings are made before it is injected, so it can inject what its own
        /// context binds.
        /// </summary>
        private ISceneController CreateController(SceneRoot sceneRoot)
        {
            if (sceneRoot == null)
            {
                throw new InvalidOperationException("the loaded scene holds no scene root");
            }

            var controller = (ISceneController) Activator.CreateInstance(sceneRoot.ControllerType);
            controller.InitContext(Injector.binder);
            Injector.Inject(controller);
            controller.SetSceneRoot(sceneRoot);
            controller.SetupCanvas(NextSortingOrder());
            return controller;
        }

        private int NextSortingOrder()
        {
            sortingOrder += SortingOrderStep;
            return sortingOrder;
        }

        private void ReleaseDestroyed()
        {
            foreach (var entry in loaded.Where(entry => entry.Value.GetSceneRoot() == null).ToList())
            {
                Release(entry.Key, entry.Value);
            }
        }

        private void Release(Type root, ISceneController controller)
        {
            loaded.Remove(root);
            controller.Dispose();
            Injector.binder.Unbind(controller.GetType());
        }
    }
}
