// Stand-in for PsdParser.PSDLayer: a layer record with its name, bounds, group marker and channels.
namespace PsdParser
{
    public class PSDLayer
    {
        public string name;
        public PSDRect area;
        public PSDChannel[] channels;
        public bool groupStarted;
        public LayerGroupStatus groupStatus;

        /// <summary>
        /// Bytes in one row of mergeChannels.
        /// </summary>
        public int pitch
        {
            get { return area.width * channels.Length; }
        }

        /// <summary>
        /// Interleaves the channels pixel by pixel, top row first, as blue, green, red, then
        /// transparency and any further channel.
        /// </summary>
        public byte[] mergeChannels()
        {
            var count = area.width * area.height;
            var merged = new byte[count * channels.Length];
            for (var c = 0; c < channels.Length; c++)
            {
                var slot = Slot(channels[c].id, c);
                var data = channels[c].data;
                for (var i = 0; i < count; i++)
                {
                    merged[i * channels.Length + slot] = data[i];
                }
            }
            return merged;
        }

        private int Slot(short id, int index)
        {
            switch (id)
            {
                case 2: return 0;
                case 1: return 1;
                case 0: return 2;
                case -1: return 3;
                default: return index;
            }
        }
    }
}
