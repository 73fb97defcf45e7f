using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The component at the top of a scene: it holds the scene's references, which its controller
    /// reads, and names the scenes loaded with it.
    /// </summary>
    public abstract class SceneRoot : MonoBehaviour
    {
        public Canvas Canvas;

        /// <summary>
        /// Run every frame while the root is active; a controller that needs updates sets it.
        /// </summary>
        public Action UpdateAction = () => { };

        /// <summary>
        /// The type of the controller SceneLoader creates for this root.
        /// </summary>
        public abstract Type ControllerType { get; }

        /// <summary>
        /// Roots of the scenes loaded during the controller's Init, before ChildrenInitialized.
        /// </summary>
        public virtual Type[] GetSubScenes()
        {
            return new Type[0];
        }

        /// <summary>
        /// Roots of the scenes a controller loads later, when it chooses to.
        /// </summary>
        public virtual Type[] GetDeferredSubScenes()
        {
            return new Type[0];
        }

        private void Update()
        {
            UpdateAction();
        }
    }

    /// <summary>
    /// A root whose controller is TCtrl; the scene framework creates one TCtrl per loaded scene.
    /// </summary>
    public abstract class SceneRoot<TRoot, TCtrl> : SceneRoot
        where TRoot : SceneRoot<TRoot, TCtrl>
        where TCtrl : ISceneController
    {
        public override Type ControllerType
        {
            get { return typeof(TCtrl); }
        }
    }
}
