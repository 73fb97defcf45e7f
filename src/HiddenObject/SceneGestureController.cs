using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Moves and zooms the scene camera within the scene and keeps the other cameras (the effect
    /// overlay) on the same view. Zooming runs on a pinch or the mouse wheel, from the whole scene
    /// in to a third of it.
    /// </summary>
    public class SceneGestureController : IDisposable
    {
        private const float MaxZoom = 3f;
        private const float ZoomPerWheelStep = 0.5f;
        private const float DragThresholdFactor = 0.5f;

        protected Camera sceneCamera;

        private List<Camera> otherCameras = new List<Camera>();
        private EventSystemService eventSystemService;
        private float maxOrthographicSize;
        private Future<object> zoomFuture;

        /// <summary>
        /// The camera's size at Init is taken as the widest view, so the camera must already show
        /// the whole scene.
        /// </summary>
        public void Init(Camera sceneCamera, List<Camera> otherCameras, EventSystemService eventSystemService)
        {
            zoomFuture.SafeDispose();

            this.sceneCamera = sceneCamera;
            this.otherCameras = otherCameras;
            this.eventSystemService = eventSystemService;
            maxOrthographicSize = sceneCamera.orthographicSize;

            // Smaller drags already move the camera, so a pan starts before the finger has left
            // the item it went down on.
            eventSystemService.SetDragThresholdFactor(DragThresholdFactor);
            UpdateOtherCameras();
            zoomFuture = UpdateZoom().StartAndCatch();
        }

        public void Dispose()
        {
            zoomFuture.SafeDispose();
            zoomFuture = null;
            if (eventSystemService != null)
            {
                eventSystemService.ResetDragThreshold();
            }
        }

        /// <summary>
        /// Fingers moving apart (a scale above 1) zoom in.
        /// </summary>
        public void OnPinch(float scale, Vector2 center)
        {
            SetOrthographicSize(sceneCamera.orthographicSize / scale);
        }

        /// <summary>
        /// Keeps the camera's view inside the scene; zoomed fully out it stays centred.
        /// </summary>
        protected void ClampCameraToScreenBounds()
        {
            float halfHeight = sceneCamera.orthographicSize;
            float halfWidth = halfHeight * sceneCamera.aspect;
            Vector3 position = sceneCamera.transform.position;
            position.x = ClampAxis(position.x, halfWidth, SceneConstants.SceneSize.x);
            position.y = ClampAxis(position.y, halfHeight, SceneConstants.SceneSize.y);
            sceneCamera.transform.position = position;
        }

        protected void UpdateOtherCameras()
        {
            foreach (var camera in otherCameras)
            {
                camera.transform.position = sceneCamera.transform.position;
                camera.orthographicSize = sceneCamera.orthographicSize;
            }
        }

        private static float ClampAxis(float value, float halfExtent, float sceneExtent)
        {
            if (halfExtent * 2f >= sceneExtent)
            {
                return sceneExtent / 2f;
            }

            return Mathf.Clamp(value, halfExtent, sceneExtent - halfExtent);
        }

        /// <summary>
        /// Ends by itself once the camera is gone with its scene.
        /// </summary>
        private IEnumerator UpdateZoom()
        {
            while (sceneCamera != null)
            {
                float wheel = Input.GetAxis("Mouse ScrollWheel");
                if (wheel != 0f)
                {
                    Zoom(wheel);
                }

                yield return null;
            }
        }

        /// <summary>
        /// A positive wheel value zooms in.
        /// </summary>
        private void Zoom(float wheel)
        {
            SetOrthographicSize(sceneCamera.orthographicSize / (1f + wheel * ZoomPerWheelStep));
        }

        private void SetOrthographicSize(float size)
        {
            sceneCamera.orthographicSize = Mathf.Clamp(size, maxOrthographicSize / MaxZoom, maxOrthographicSize);
            ClampCameraToScreenBounds();
            UpdateOtherCameras();
        }
    }
}
