using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// Scales a card by its horizontal distance to the middle of the viewport of the scroll list
    /// it is in: full size in the middle, MinScale at the viewport's edge and beyond.
    /// </summary>
    public class HorizontalCellViewScaler : MonoBehaviour
    {
        private readonly Vector3[] corners = new Vector3[4];

        public RectTransform Target;
        public float MinScale = 0.8f;

        private void LateUpdate()
        {
            ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
            if (scrollRect == null || Target == null)
            {
                return;
            }

            RectTransform viewPort = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform) scrollRect.transform;
            viewPort.GetWorldCorners(corners);
            float halfWidth = (corners[2].x - corners[0].x) * 0.5f;
            if (halfWidth <= 0f)
            {
                return;
            }

            float viewPortCenter = corners[0].x + halfWidth;
            float distance = Mathf.Abs(transform.position.x - viewPortCenter);
            float scale = Mathf.Lerp(1f, MinScale, distance / halfWidth);
            Target.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
