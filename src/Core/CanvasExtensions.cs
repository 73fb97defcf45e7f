using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class CanvasExtensions
    {
        /// <summary>
        /// Where a world position seen by the given camera lies on the canvas, in the canvas's own
        /// units from its centre, so it can serve as the anchored position of a centre-anchored
        /// element.
        /// </summary>
        public static Vector2 WorldToCanvasWorldSpace(this Canvas canvas, Vector3 worldPosition, Camera camera)
        {
            Vector2 screenPosition = camera.WorldToScreenPoint(worldPosition);
            Vector2 canvasPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform) canvas.transform, screenPosition, canvas.worldCamera, out canvasPosition);
            return canvasPosition;
        }
    }
}
