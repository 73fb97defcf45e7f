using UnityEngine;

namespace Alsanor.Adv5.Services
{
    public static class ColorStringExtensions
    {
        /// <summary>
        /// Reads an HTML colour such as "#ff00e1"; text that is no colour gives white.
        /// </summary>
        public static Color ToColor(this string htmlColor)
        {
            Color color;
            return ColorUtility.TryParseHtmlString(htmlColor, out color) ? color : Color.white;
        }
    }
}
