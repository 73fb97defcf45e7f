using System;
using System.Collections;
using System.Linq;
using NLog;
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The plain object that runs a loaded scene. SceneLoader creates it for the scene's root, binds
    /// it in the injector (so other code can inject it), injects it, gives it the root and, unless
    /// the caller initialises it, runs Init: the sub-scenes load, then ChildrenInitialized runs.
    /// </summary>
    public abstract class SceneController<TCtrl, TRoot> : ISceneController
        where TCtrl : ISceneController
        where TRoot : SceneRoot<TRoot, TCtrl>
    {
        protected readonly Log Log;

        protected SceneController()
        {
            Log = NLog.Log.Logger(GetType());
        }

        [Inject]
        public InjectionFactory InjectionFactory { protected get; set; }

        [Inject]
        public LocalisationService LocalisationService { protected get; set; }

        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { protected get; set; }

        [Inject]
        public IScheduler Scheduler { protected get; set; }

        [Inject]
        public AudioService AudioService { protected get; set; }

        [Inject]
        public EventSystemService EventSystemService { protected get; set; }

        [Inject]
        public SceneLoader SceneLoader { protected get; set; }

        [Inject]
        public PopupLoader PopupLoader { protected get; set; }

        [Inject]
        public UICameraService UICameraService { private get; set; }

        public TRoot SceneRoot { get; private set; }

        /// <summary>
        /// Set once the sub-scenes are loaded and ChildrenInitialized has run; Dispose clears it, so
        /// a later Init builds the controller up again.
        /// </summary>
        public bool IsInitialized { get; private set; }

        public SceneRoot GetSceneRoot()
        {
            return SceneRoot;
        }

        public virtual void SetSceneRoot(SceneRoot sceneRoot)
        {
            SceneRoot = (TRoot) sceneRoot;
        }

        /// <summary>
        /// Scenes loaded later get higher orders, so they draw above the earlier ones; the canvas
        /// renders through the UI camera made at start.
        /// </summary>
        public virtual void SetupCanvas(int sortingOrder)
        {
            if (SceneRoot == null || SceneRoot.Canvas == null)
            {
                return;
            }

            SceneRoot.Canvas.sortingOrder = sortingOrder;
            if (SceneRoot.Canvas.worldCamera == null && UICameraService != null)
            {
                SceneRoot.Canvas.worldCamera = UICameraService.UICamera;
            }
        }

        /// <summary>
        /// Binds this controller, so commands and other controllers can inject it while its scene is
        /// loaded.
        /// </summary>
        public virtual void InitContext(IInjectionBinder binder)
        {
            binder.Bind(typeof(TCtrl)).ToValue(this);
        }

        public virtual IEnumerator Init()
        {
            return LoadChildren(SceneRoot.GetSubScenes())
                .ContinueWith(() => ChildrenInitialized())
                .ContinueWith(() => { IsInitialized = true; });
        }

        /// <summary>
        /// Runs once the sub-scenes of GetSubScenes are loaded and initialised.
        /// </summary>
        public virtual IEnumerator ChildrenInitialized()
        {
            IsInitialized = true;
            return Coroutines.Coroutines.Empty();
        }

        /// <summary>
        /// Loads the given scenes one after another, additively; a scene already loaded is kept as
        /// it is.
        /// </summary>
        protected IEnumerator LoadChildren(Type[] roots)
        {
            return roots.Aggregate(Coroutines.Coroutines.Empty(),
                (chain, root) => chain.ContinueWith(() => SceneLoader.LoadChild(root)));
        }

        /// <summary>
        /// The share of the sub-scenes loaded so far, from 0 to 1.
        /// </summary>
        protected float SubSceneLoadProgress()
        {
            var subScenes = SceneRoot.GetSubScenes();
            if (subScenes.Length == 0)
            {
                return IsInitialized ? 1f : 0f;
            }

            return subScenes.Count(root => SceneLoader.HasRootLoaded(root)) / (float) subScenes.Length;
        }

        /// <summary>
        /// Hooks the scene's input up; RemoveListeners takes it off again.
        /// </summary>
        protected virtual void AddListeners()
        {
        }

        protected virtual void RemoveListeners()
        {
        }

        protected static T[] FindObjectsOfType<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        public virtual void Dispose()
        {
            IsInitialized = false;
        }
    }

    /// <summary>
    /// A scene controller with its own bindings: the context is bound before the controller is
    /// injected and unbound when it is disposed.
    /// </summary>
    public abstract class SceneController<TCtrl, TRoot, TContext> : SceneController<TCtrl, TRoot>
        where TCtrl : ISceneController
        where TRoot : SceneRoot<TRoot, TCtrl>
        where TContext : IInjectionContext, new()
    {
        private IInjectionBinder binder;
        private TContext context;

        public override void InitContext(IInjectionBinder binder)
        {
            this.binder = binder;
            context = new TContext();
            context.Bind(binder);
            base.InitContext(binder);
        }

        public override void Dispose()
        {
            if (binder != null)
            {
                context.Unbind(binder);
                binder = null;
            }

            base.Dispose();
        }
    }
}
