using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class CameraTouchExtensions
    {
        /// <summary>
        /// The components of type T on the objects whose colliders are under the screen position,
        /// as the camera sees them, nearest first.
        /// </summary>
        public static IEnumerable<T> ComponentsAtTouch3D<T>(this Camera camera, Vector2 screenPosition) where T : Component
        {
            return Physics.RaycastAll(camera.ScreenPointToRay(screenPosition))
                .Select(hit => hit.collider.GetComponent<T>())
                .Where(component => component != null);
        }
    }
}
