/*
 * Fixed layer-name tokens used to classify PSD layers; the scene layer extensions match some of
 * them exactly and others only as prefixes.
 */
namespace Alsanor.Adv5.Tools
{
    public static class PSDConstants
    {
        // Common identifiers
        public static readonly string CoverIdentifier = "cover";
        public static readonly string ItemIdentifier = "item";
        public static readonly string CastIdentifier = "cast";
        public static readonly string ClueIdentifier = "clue";
        /// <summary>
        /// Includes the underscore, so only names starting with blocker_ count as blockers.
        /// </summary>
        public static readonly string BlockerIdentifier = "blocker_";
        public static readonly string BackgroundIdentifier = "background";
        public static readonly string HitIdentifier = "hit";
        public static readonly string OriginIdentifier = "origin";
        public static readonly string Shadow = "shadow";

        // Scene information
        public static readonly string MainSceneIdentifier = "main";
        public static readonly string MiniScenePrefix = "mini_";
        /// <summary>
        /// Layers whose names start with this token are treated as ignored.
        /// </summary>
        public static readonly string IgnorePrefix = "//";
        public static readonly string UIIdentifier = "UI";

        // Animation identifiers
        public static readonly string AnimationPattern = "frame_(?<frame>\\d*)";

        // Advanture constants
        public static readonly string ShopIdentifier = "shop";
		public static readonly string AdventureThumbnailIdentifier = "thumbnail";
    }
}
