using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class CameraExtensions
    {
        /// <summary>
        /// Sets the camera up like a hidden-object scene's camera: it shows as much of a
        /// SceneConstants.SceneSize picture as fills the screen, the whole height on a screen wider
        /// than the picture and the whole width on a narrower one.
        /// </summary>
        public static void ApplySceneCameraSettings(this Camera camera)
        {
            var sceneSize = SceneConstants.SceneSize;
            camera.orthographicSize = Mathf.Min(sceneSize.y, sceneSize.x / camera.aspect) / 2f;
        }

        /// <summary>
        /// Moves an orthographic camera by a distance given in screen pixels; the view's height in
        /// world units spans the screen's height.
        /// </summary>
        public static void TranslateInScreenSpace(this Camera camera, Vector2 screenDelta)
        {
            float worldUnitsPerPixel = 2f * camera.orthographicSize / Screen.height;
            camera.transform.position += (Vector3)(screenDelta * worldUnitsPerPixel);
        }
    }
}
