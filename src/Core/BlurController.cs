using System;
using System.Collections;
using Alsanor.Adv5.Island;
using Alsanor.Coroutines;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Blurs the picture of a camera behind a popup and takes the blur away again. An unblur
    /// action, set while blurred, runs once at the next Unblur.
    /// </summary>
    public class BlurController : SceneController<BlurController, BlurRoot>
    {
        private Action unblurAction;

        public override IEnumerator Init()
        {
            SceneRoot.BlurredImage.Init(SceneRoot.Settings);
            SceneRoot.BlurredImage.gameObject.SetActive(false);
            return base.Init();
        }

        /// <summary>
        /// The requester, the popup asking for the blur, is logged.
        /// </summary>
        public void Blur(BlurCamera blurCamera, Type requester = null)
        {
            Log.Debug("blur {0} for {1}", blurCamera, requester);
            SceneRoot.Settings.Camera = GetCamera(blurCamera);
            SceneRoot.BlurredImage.Blur();
        }

        /// <summary>
        /// Blurs and ends once the snapshot is on screen, at the end of the frame.
        /// </summary>
        public IEnumerator BlurAndAwait(BlurCamera blurCamera, Type requester = null)
        {
            Blur(blurCamera, requester);
            return Coroutines.Coroutines.Yield(new WaitForEndOfFrame());
        }

        public void Unblur()
        {
            SceneRoot.BlurredImage.Dispose();
            SceneRoot.BlurredImage.gameObject.SetActive(false);
            var action = unblurAction;
            unblurAction = null;
            if (action != null)
            {
                action();
            }
        }

        public void SetUnblurAction(Action action)
        {
            unblurAction = action;
        }

        /// <summary>
        /// The island's camera for Isometry; none while the island is not loaded.
        /// </summary>
        private Camera GetCamera(BlurCamera blurCamera)
        {
            var isometry = SceneLoader.GetLoadedController(typeof(IslandIsometryController)) as IslandIsometryController;
            return isometry != null ? isometry.SceneRoot.IsoCamera : null;
        }
    }
}
