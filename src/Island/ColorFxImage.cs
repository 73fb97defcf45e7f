using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// An image that can be drawn desaturated: 0 is full colour, 1 is grey. Without a shader the
    /// grey is made by mixing the tint towards its luminance.
    /// </summary>
    public class ColorFxImage : Image
    {
        [Range(0f, 1f)]
        public float desaturation;

        private float appliedDesaturation = -1f;
        private Color baseColor = Color.white;

        private void LateUpdate()
        {
            if (Mathf.Approximately(appliedDesaturation, desaturation))
            {
                return;
            }

            if (appliedDesaturation < 0f)
            {
                baseColor = color;
            }

            float grey = baseColor.r * 0.299f + baseColor.g * 0.587f + baseColor.b * 0.114f;
            color = Color.Lerp(baseColor, new Color(grey, grey, grey, baseColor.a), desaturation);
            appliedDesaturation = desaturation;
        }
    }
}
