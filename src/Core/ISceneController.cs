/*
 * Declares a disposable scene controller that holds a SceneRoot, sets a canvas sorting order,
 * receives an injection binder and reports whether it is initialized.
 */
using System;
using System.Collections;
using NLog;
using strange.extensions.injector.api;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Core {
    public interface ISceneController : IDisposable {
        bool IsInitialized { get; }
        SceneRoot GetSceneRoot();
        void SetSceneRoot(SceneRoot sceneRoot);
        void SetupCanvas(int sortingOrder);
        void InitContext(IInjectionBinder binder);
        /// <summary>
        /// Returning IEnumerator lets initialization run across several frames, for example as a
        /// Unity coroutine.
        /// </summary>
        IEnumerator Init();
    }
}
