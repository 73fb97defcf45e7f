// Stand-in for PsdParser.PSDRect: a layer's bounds in document pixels.
namespace PsdParser
{
    public class PSDRect
    {
        public int left;
        public int top;
        public int width;
        public int height;
    }
}
