// Stand-in for PsdParser.LayerGroupStatus: the section divider type ('lsct') of a layer.
namespace PsdParser
{
    public enum LayerGroupStatus
    {
        None = 0,
        OpenFolder = 1,
        ClosedFolder = 2,
        SectionDivider = 3
    }
}
