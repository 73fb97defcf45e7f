/*
 * Holds one Icon per inline sprite, each wrapping a sprite name that ToFormattedString puts into a
 * TextMesh Pro sprite tag.
 */
namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Icons of the TextMesh Pro sprite asset that localised texts show inline, e.g.
    /// Flowers.ToFormattedString() gives &lt;sprite name="icon_flowers"&gt;.
    /// </summary>
    public static class TextMeshProConstants
    {
        public static readonly Icon Coins = new Icon("icon_coins");
        public static readonly Icon Diamonds = new Icon("icon_diamonds");
        public static readonly Icon Compass = new Icon("icon_compass");
        public static readonly Icon Energy = new Icon("icon_energy");
        public static readonly Icon Flowers = new Icon("icon_flowers");
        public static readonly Icon FlowersContext = new Icon("icon_flowers_context");
        public static readonly Icon LevelContext = new Icon("icon_level_context");
        public static readonly Icon Stars = new Icon("icon_stars");
        public static readonly Icon Size = new Icon("icon_size");
        public static readonly Icon Time = new Icon("icon_time");

        /// <summary>
        /// The name is fixed at construction, and the tag string is built anew on each call.
        /// </summary>
        public class Icon
        {
            private readonly string spriteName;

            public Icon(string spriteName)
            {
                this.spriteName = spriteName;
            }

            public string ToFormattedString()
            {
                // The escaped quotes put the name in double quotes inside the tag's name
                // attribute.
                return string.Format("<sprite name=\"{0}\">", spriteName);
            }
        }
    }
}
