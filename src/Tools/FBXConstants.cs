/*
 * Regex patterns and group names for puzzle template layer names; for example part12-3_5 gives id
 * 12 and connections 3_5, from which the connections pattern picks 3 and 5.
 */
namespace Alsanor.Adv5.Tools
{
    public static class FBXConstants
    {
        public static readonly string PuzzleTemplateLayerPattern = "part(?<id>\\d*)-(?<connections>.*)";
        public static readonly string PuzzleTemplateConnectionsPattern = @"(\d+)";
        public static readonly string PuzzleTemplateIdIdentifier = "id";
        public static readonly string PuzzleTemplateConnectionsIdentifier = "connections";
    }
}
