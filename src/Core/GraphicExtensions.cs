using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    public static class GraphicExtensions
    {
        /// <summary>
        /// Sets the opacity of the graphic's colour, keeping the colour.
        /// </summary>
        public static void Alpha(this Graphic graphic, float alpha)
        {
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }
    }
}
