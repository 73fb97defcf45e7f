/*
 * Gives a GameObject a _2dxFX_Outline in a fixed colour and spread, or destroys it; adding reuses
 * any outline already there, so repeated calls never stack components.
 */
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Sprite effects put on UI elements; a highlighted button gets a glowing outline.
    /// </summary>
    public static class SpriteEffectFactory
    {
        private static readonly Color HighlightColor = new Color(1f, 0.9f, 0.4f, 1f);
        private const float HighlightSpread = 0.02f;

        public static void AddButtonHighlight(this GameObject button)
        {
            var outline = button.GetComponent<_2dxFX_Outline>();
            if (outline == null)
            {
                outline = button.AddComponent<_2dxFX_Outline>();
            }

            outline._ColorX = HighlightColor;
            outline._OutLineSpread = HighlightSpread;
        }

        public static void RemoveButtonHighlight(this GameObject button)
        {
            var outline = button.GetComponent<_2dxFX_Outline>();
            if (outline != null)
            {
                // Destroy takes effect at the end of the frame, so GetComponent in the same frame
                // can still return this outline.
                Object.Destroy(outline);
            }
        }
    }
}
