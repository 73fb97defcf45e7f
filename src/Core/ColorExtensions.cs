using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The same colour with the given opacity.
        /// </summary>
        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }
    }
}
