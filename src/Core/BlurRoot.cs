using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The blurred picture shown behind popups. It is loaded once at start and outlives the scenes
    /// loaded in place of others.
    /// </summary>
    [RequireComponent(typeof(DontDestroyOnLoad))]
    public class BlurRoot : SceneRoot<BlurRoot, BlurController>
    {
        public BlurredRawImage BlurredImage;
        public BlurCameraSnapshotSettings Settings;
    }
}
