using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Zooms the iso camera by mouse wheel or pinch between a closest and a farthest orthographic
    /// size, and keeps the view inside the island bounds. Normalised zoom 0 is the closest, 1 the
    /// farthest; SD assets allow less zooming in, as their sprites would look blurred up close.
    /// </summary>
    public class IslandZoomController : IDisposable
    {
        private const float HDMinSize = 350f;
        private const float SDMinSize = 500f;
        private const float MaxSize = 1500f;
        private const float ScrollSensitivity = 2f;

        private readonly Bounds bounds;
        private readonly Camera camera;
        private readonly float minSize;
        private Tween zoomTween;

        public IslandZoomController(Bounds bounds, Camera camera, string assetResolution)
        {
            this.bounds = bounds;
            this.camera = camera;
            minSize = assetResolution == AssetBundleConstants.SD ? SDMinSize : HDMinSize;
        }

        public void Dispose()
        {
            zoomTween.Kill();
        }

        /// <summary>
        /// A speed of 0 zooms at once; otherwise the zoom takes that many seconds.
        /// </summary>
        public void Zoom(float zoomNormalised, float speed)
        {
            float size = Mathf.Lerp(minSize, MaxSize, Mathf.Clamp01(zoomNormalised));
            zoomTween.Kill();

            if (speed <= 0f)
            {
                SetSize(size);
                return;
            }

            zoomTween = DOTween.To(() => camera.orthographicSize, SetSize, size, speed).SetEase(Ease.OutQuad);
        }

        public float GetNormalizedZoomValue()
        {
            return Mathf.InverseLerp(minSize, MaxSize, camera.orthographicSize);
        }

        public void LookAt(Vector2 pos)
        {
            camera.transform.position = Clamp(new Vector3(pos.x, pos.y, camera.transform.position.z));
        }

        public void OnScroll(PointerEventData eventData)
        {
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            zoomTween.Kill();
            SetSize(camera.orthographicSize * (1f - wheel * ScrollSensitivity));
        }

        public void OnEndScroll()
        {
        }

        /// <summary>
        /// Fingers moving apart (scale above 1) zoom in.
        /// </summary>
        public void OnPinch(float scale, Vector2 center)
        {
            if (scale <= 0f)
            {
                return;
            }

            zoomTween.Kill();
            SetSize(camera.orthographicSize / scale);
        }

        public void OnEndPinch()
        {
        }

        private void SetSize(float size)
        {
            camera.orthographicSize = Mathf.Clamp(size, minSize, MaxSize);
            camera.transform.position = Clamp(camera.transform.position);
        }

        private Vector3 Clamp(Vector3 position)
        {
            float halfHeight = camera.orthographicSize;
            float halfWidth = halfHeight * camera.aspect;

            position.x = bounds.min.x + halfWidth > bounds.max.x - halfWidth
                ? bounds.center.x
                : Mathf.Clamp(position.x, bounds.min.x + halfWidth, bounds.max.x - halfWidth);
            position.y = bounds.min.y + halfHeight > bounds.max.y - halfHeight
                ? bounds.center.y
                : Mathf.Clamp(position.y, bounds.min.y + halfHeight, bounds.max.y - halfHeight);
            return position;
        }
    }
}
