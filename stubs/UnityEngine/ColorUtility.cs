// Stand-in for UnityEngine.ColorUtility: reads HTML colours written #RGB, #RGBA, #RRGGBB or #RRGGBBAA.
using System.Globalization;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 1f);
            if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#')
            {
                return false;
            }

            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                var doubled = new System.Text.StringBuilder();
                foreach (char c in hex)
                {
                    doubled.Append(c).Append(c);
                }

                hex = doubled.ToString();
            }

            if (hex.Length != 6 && hex.Length != 8)
            {
                return false;
            }

            var channels = new float[] { 0f, 0f, 0f, 1f };
            for (int i = 0; i < hex.Length / 2; i++)
            {
                int value;
                if (!int.TryParse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    return false;
                }

                channels[i] = value / 255f;
            }

            color = new Color(channels[0], channels[1], channels[2], channels[3]);
            return true;
        }
    }
}
