// Stand-in for PsdParser.PSD: reads the header and the layer records and channel image data of an 8-bit PSD file.
using System;
using System.IO;
using System.Text;

namespace PsdParser
{
    public class PSD
    {
        public string fileName;
        public int width;
        public int height;
        public int channelCount;
        public PSDLayerInfo layerInfo;

        private byte[] bytes;
        private int position;

        public void loadHeader(string file)
        {
            fileName = file;
            bytes = File.ReadAllBytes(file);
            position = 0;
            if (ReadAscii(4) != "8BPS" || ReadUInt16() != 1)
            {
                throw new InvalidDataException(file + " is not a PSD file");
            }
            position += 6;
            channelCount = ReadUInt16();
            height = ReadInt32();
            width = ReadInt32();
            var depth = ReadUInt16();
            ReadUInt16(); // colour mode
            if (depth != 8)
            {
                throw new NotSupportedException(file + ": only 8 bits per channel are read, found " + depth);
            }
        }

        /// <summary>
        /// Skips the colour mode data and image resources, then reads the layer info: the layer
        /// records (bottom layer first, as the file keeps them) followed by each layer's channels.
        /// </summary>
        public void loadData()
        {
            Skip(ReadInt32()); // colour mode data
            Skip(ReadInt32()); // image resources
            var layerAndMaskLength = ReadInt32();
            layerInfo = new PSDLayerInfo();
            layerInfo.layers = new PSDLayer[0];
            if (layerAndMaskLength == 0)
            {
                return;
            }
            var layerInfoLength = ReadInt32();
            if (layerInfoLength == 0)
            {
                return;
            }
            var count = Math.Abs(ReadInt16());
            var layers = new PSDLayer[count];
            for (var i = 0; i < count; i++)
            {
                layers[i] = ReadLayerRecord();
            }
            foreach (var layer in layers)
            {
                foreach (var channel in layer.channels)
                {
                    var end = position + channel.length;
                    channel.data = ReadChannelData(layer.area.width, layer.area.height);
                    position = end;
                }
            }
            layerInfo.layers = layers;
        }

        private PSDLayer ReadLayerRecord()
        {
            var layer = new PSDLayer();
            var top = ReadInt32();
            var left = ReadInt32();
            var bottom = ReadInt32();
            var right = ReadInt32();
            layer.area = new PSDRect { left = left, top = top, width = right - left, height = bottom - top };
            layer.channels = new PSDChannel[ReadUInt16()];
            for (var i = 0; i < layer.channels.Length; i++)
            {
                layer.channels[i] = new PSDChannel { id = ReadInt16(), length = ReadInt32() };
            }
            position += 4 + 4 + 4; // '8BIM', blend mode, opacity/clipping/flags/filler
            var extraLength = ReadInt32();
            var extraEnd = position + extraLength;
            Skip(ReadInt32()); // layer mask data
            Skip(ReadInt32()); // blending ranges
            var nameLength = bytes[position];
            layer.name = Encoding.Latin1.GetString(bytes, position + 1, nameLength);
            position += (nameLength + 1 + 3) / 4 * 4;
            while (position + 12 <= extraEnd)
            {
                ReadAscii(4); // '8BIM' or '8B64'
                var key = ReadAscii(4);
                var length = ReadInt32();
                var dataEnd = position + length;
                if (key == "lsct" || key == "lsdk")
                {
                    var type = ReadInt32();
                    layer.groupStatus = type >= 1 && type <= 3 ? (LayerGroupStatus)type : LayerGroupStatus.None;
                    layer.groupStarted = layer.groupStatus == LayerGroupStatus.OpenFolder || layer.groupStatus == LayerGroupStatus.ClosedFolder;
                }
                else if (key == "luni")
                {
                    var chars = ReadInt32();
                    layer.name = Encoding.BigEndianUnicode.GetString(bytes, position, chars * 2);
                }
                position = dataEnd;
            }
            position = extraEnd;
            return layer;
        }

        private byte[] ReadChannelData(int w, int h)
        {
            var compression = ReadUInt16();
            var data = new byte[w * h];
            if (compression == 0)
            {
                Array.Copy(bytes, position, data, 0, data.Length);
                return data;
            }
            if (compression != 1)
            {
                throw new NotSupportedException(fileName + ": channel compression " + compression + " is not read");
            }
            position += h * 2; // byte counts of the rows
            var o = 0;
            while (o < data.Length)
            {
                var n = (sbyte)bytes[position++];
                if (n >= 0)
                {
                    Array.Copy(bytes, position, data, o, n + 1);
                    position += n + 1;
                    o += n + 1;
                }
                else if (n != -128)
                {
                    var value = bytes[position++];
                    for (var i = 0; i < 1 - n; i++)
                    {
                        data[o++] = value;
                    }
                }
            }
            return data;
        }

        private void Skip(int count)
        {
            position += count;
        }

        private string ReadAscii(int count)
        {
            var s = Encoding.ASCII.GetString(bytes, position, count);
            position += count;
            return s;
        }

        private int ReadUInt16()
        {
            var v = (bytes[position] << 8) | bytes[position + 1];
            position += 2;
            return v;
        }

        private short ReadInt16()
        {
            return (short)ReadUInt16();
        }

        private int ReadInt32()
        {
            var v = (bytes[position] << 24) | (bytes[position + 1] << 16) | (bytes[position + 2] << 8) | bytes[position + 3];
            position += 4;
            return v;
        }
    }
}
