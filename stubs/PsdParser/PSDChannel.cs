// Stand-in for PsdParser.PSDChannel: one channel of a layer (id 0 red, 1 green, 2 blue, -1 transparency) and its decoded bytes.
namespace PsdParser
{
    public class PSDChannel
    {
        public short id;
        public int length;
        public byte[] data;
    }
}
