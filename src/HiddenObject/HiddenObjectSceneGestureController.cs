/*
 * Drags pan the scene camera in the opposite direction to the pointer delta, which keeps the scene
 * under the finger, then clamp it to the bounds and sync the other cameras.
 */
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject {
    public class HiddenObjectSceneGestureController : SceneGestureController {
        public void OnDrag(PointerEventData eventData) {
            sceneCamera.TranslateInScreenSpace(-eventData.delta);
            ClampCameraToScreenBounds();
            UpdateOtherCameras();
        }
    }
}
