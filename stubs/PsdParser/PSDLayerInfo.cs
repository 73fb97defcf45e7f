// Stand-in for PsdParser.PSDLayerInfo: the layers of a PSD file, bottom layer first.
namespace PsdParser
{
    public class PSDLayerInfo
    {
        public PSDLayer[] layers;
    }
}
