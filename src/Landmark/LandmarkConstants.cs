/*
 * Holds shared landmark settings and format strings, whose placeholders string.Format fills with
 * values such as an item id and a level.
 */
namespace Alsanor.Adv5.Landmark
{
    public static class LandmarkConstants
    {
        public static int BarsPerDot = 2;

        public static readonly string[] LandmarkIsoItemIds = new string[] { "50" };
        public static readonly string LandmarkCharacterId = "mr_talbot";

        public static readonly string SequenceBark = "landmark.{0}.seq.{1}_{2}";
        public static readonly string SpecificBark = "landmark.{0}.bark.{1}_{2}";
        public static readonly string RandomBark = "landmark.{0}_{1}";

        public static readonly string DialogueLineLayout = "landmark.{0}-level-{1}.";
        public static readonly string DotText = "landmark.{0}.dot.{1}";
    }
}
