// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: blank images; a Texture2D keeps its pixels in memory and writes them as a PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private static uint[] _crcTable;
        private Color[] _pixels;

        private Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain is ignored here, while Unity's Texture2D builds a mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            base.width = width;
            base.height = height;
            format = textureFormat;
        }

        public TextureFormat format { get; private set; }

        public override int width
        {
            get { return base.width; }
            set { throw new InvalidOperationException("Texture2D.width can't be set."); }
        }

        public override int height
        {
            get { return base.height; }
            set { throw new InvalidOperationException("Texture2D.height can't be set."); }
        }

        private Color[] Pixels
        {
            get { return _pixels ?? (_pixels = new Color[width * height]); }
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != width * height)
            {
                throw new ArgumentException("Texture2D.SetPixels: the array holds " + colors.Length + " pixels, the texture " + width * height + ".");
            }

            _pixels = (Color[]) colors.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            SetPixels(Array.ConvertAll(colors, c => (Color) c));
        }

        /// <summary>
        /// Does nothing here, because the pixels are only kept in memory; Unity's Apply uploads the
        /// changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>An 8-bit RGBA PNG of the stored pixels (row 0 of the texture is the bottom row of the image).</summary>
        public byte[] EncodeToPNG()
        {
            Color[] pixels = Pixels;
            int stride = 1 + width * 4;
            var raw = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[row + x];
                    int i = y * stride + 1 + x * 4;
                    raw[i] = c.r;
                    raw[i + 1] = c.g;
                    raw[i + 2] = c.b;
                    raw[i + 3] = format == TextureFormat.RGB24 ? (byte) 255 : c.a;
                }
            }

            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte) type[i];
            }

            Array.Copy(data, 0, chunk, 8, data.Length);
            WriteInt(chunk, 8 + data.Length, (int) Crc(chunk, 4, data.Length + 4));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static uint Crc(byte[] data, int offset, int count)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }

                    table[n] = c;
                }

                _crcTable = table;
            }

            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = _crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }

            return crc ^ 0xFFFFFFFFu;
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte) (value >> 24);
            buffer[offset + 1] = (byte) (value >> 16);
            buffer[offset + 2] = (byte) (value >> 8);
            buffer[offset + 3] = (byte) value;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored here; in Unity it sets the bits of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Does nothing here; Unity's Release frees the texture's GPU memory.
        /// </summary>
        public void Release()
        {
        }
    }
}
