using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Keeps a UI element over a point of the world: the point is taken to the screen through the
    /// world camera and back into the canvas through the UI camera, every frame.
    /// </summary>
    public class UIFollowWorldPosition : MonoBehaviour
    {
        public Camera WorldCamera;
        public Camera UICamera;
        public Vector3 WorldPosition;

        private void LateUpdate()
        {
            if (WorldCamera == null || UICamera == null)
            {
                return;
            }

            Vector3 screenPosition = WorldCamera.WorldToScreenPoint(WorldPosition);
            Vector3 position = UICamera.ScreenToWorldPoint(screenPosition);
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
