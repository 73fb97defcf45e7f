using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// How a blurred snapshot is taken: of which camera, at what fraction of the screen size and in
    /// what tint it is shown.
    /// </summary>
    [Serializable]
    public class BlurCameraSnapshotSettings
    {
        public Camera Camera;
        public int Downsample = 4;
        public Color TintColor = Color.white;
    }
}
