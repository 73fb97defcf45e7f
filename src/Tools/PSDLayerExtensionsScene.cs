/*
 * Name tests that classify PSD layers for scene import: cover, item, cast, hit, shop and shadow
 * must match exactly, while ignore, clue, blocker, background and origin only need the name to
 * start with the token. Every comparison is case-sensitive.
 */
using System.Text.RegularExpressions;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
    public static class PSDLayerExtensionsScene
    {
        // Ignore Layers
        public static bool IsIgnored(this PSDLayer layer)
        {
            return layer.name.StartsWith(PSDConstants.IgnorePrefix);
        }

        // Item Layer Extensions
        public static bool IsCover(this PSDLayer layer)
        {
            return layer.name == PSDConstants.CoverIdentifier;
        }

        public static bool IsItem(this PSDLayer layer)
        {
            return layer.name == PSDConstants.ItemIdentifier;
        }

        public static bool IsClue(this PSDLayer layer)
        {
            return layer.name.StartsWith(PSDConstants.ClueIdentifier);
        }

        public static bool IsBlocker(this PSDLayer layer)
        {
            return layer.name.StartsWith(PSDConstants.BlockerIdentifier);
        }

        public static bool IsCast(this PSDLayer layer)
        {
            return layer.name == PSDConstants.CastIdentifier;
        }

        public static bool IsHit(this PSDLayer layer)
        {
            return layer.name == PSDConstants.HitIdentifier;
        }

        public static bool IsBackground(this PSDLayer layer)
        {
            return layer.name.StartsWith(PSDConstants.BackgroundIdentifier);
        }

        public static bool IsItemOrigin(this PSDLayer layer)
        {
            return layer.name.StartsWith(PSDConstants.OriginIdentifier);
        }

        public static bool IsIsoItemAnimation(this PSDLayer layer)
        {
            // Builds a new Regex on each call; the pattern is unanchored, so frame_ anywhere in
            // the name matches, even with no digits after it.
            var regex = new Regex(PSDConstants.AnimationPattern);
            return regex.IsMatch(layer.name);
        }
        
		// Adventure Extensions
		public static bool IsShop(this PSDLayer layer)
		{
			return layer.name == PSDConstants.ShopIdentifier;
		}

		public static bool IsShadow(this PSDLayer layer)
		{
			return layer.name == PSDConstants.Shadow;
		}
	}
}
