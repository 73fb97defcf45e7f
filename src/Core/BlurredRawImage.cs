using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Shows a blurred snapshot of a camera in the RawImage on its GameObject. Blur takes a new
    /// snapshot; Dispose hides the image and frees the snapshot.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class BlurredRawImage : MonoBehaviour, IDisposable
    {
        private BlurCameraSnapshotSettings settings;
        private RenderTexture snapshot;

        public void Init(BlurCameraSnapshotSettings settings)
        {
            this.settings = settings;
        }

        public void Blur()
        {
            ReleaseSnapshot();
            var downsample = Mathf.Max(1, settings.Downsample);
            snapshot = new RenderTexture(Screen.width / downsample, Screen.height / downsample, 0);
            var image = GetComponent<RawImage>();
            image.texture = snapshot;
            image.enabled = true;
            gameObject.SetActive(true);
        }

        public void Dispose()
        {
            var image = GetComponent<RawImage>();
            if (image != null)
            {
                image.texture = null;
                image.enabled = false;
            }

            ReleaseSnapshot();
        }

        private void ReleaseSnapshot()
        {
            if (snapshot != null)
            {
                snapshot.Release();
                snapshot = null;
            }
        }
    }
}
