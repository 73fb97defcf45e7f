/*
 * Builds small layered PSD files in memory, imports them with HiddenObjectScenePSD and checks what
 * comes out. The first test stacks a background, four groups and a top-level note layer, exports
 * the scene, then compares the set of PNGs, a few decoded pixels and the item areas in items.json.
 * The second test checks that a stray root layer makes the constructor throw. PsdWriter buffers
 * layer records and channel data in two streams as layers are added, so Save must be called last.
 * ReadPng undoes the PNG encoding only far enough to read raw RGBA values, and each test deletes
 * its own temporary folder at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Alsanor.Adv5.Tools;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Adv5.Tests
{
    public class PsdImportTests
    {
        [Fact]
        public void LayeredSceneIsExportedAsPngsAndItemAreas()
        {
            // Layers are added bottom first, so each group is written as GroupEnd, then its
            // layers, then Group with its name. The background lies below every group and the
            // //notes layer above them all.
            var psd = new PsdWriter();
            // The background is an 8 by 6 RGB layer of grey 90 stored with RLE, so the importer
            // reads both raw and PackBits channels, as cast below also uses RLE.
            psd.Layer("background", 0, 0, 8, 6, 3, 90, rle: true);
            psd.GroupEnd();
            // Group key holds a single 2 by 2 item at left 1, top 1, which the items.json check
            // expects as "1 1 2 2".
            psd.Layer("item", 1, 1, 2, 2, 4, 10);
            psd.Group("key");
            psd.GroupEnd();
            // Both layers of blocker_door become PNGs, but the expected items.json names only
            // lamp, key and clue_1.
            psd.Layer("shadow", 4, 2, 2, 1, 4, 20);
            psd.Layer("item", 4, 1, 3, 2, 4, 30);
            psd.Group("blocker_door");
            psd.GroupEnd();
            psd.Layer("hit", 5, 3, 2, 2, 4, 40);
            psd.Layer("item", 6, 4, 1, 1, 4, 50);
            psd.Group("clue_1");
            psd.GroupEnd();
            // The lamp group's origin layer is not in the expected PNG list, while its cast and
            // cover layers are.
            psd.Layer("origin", 2, 5, 1, 1, 4, 60);
            psd.Layer("cast", 1, 3, 3, 1, 4, 70, rle: true);
            psd.Layer("cover", 2, 2, 2, 2, 4, 80);
            psd.LampItem(2, 3, 3, 2);
            psd.Group("lamp");
            psd.Layer("//notes", 0, 0, 1, 1, 4, 99);
            var path = psd.Save();
            var dir = Path.GetDirectoryName(path);

            var file = path.CreateAndLoad();
            var scene = new HiddenObjectScenePSD(file, file.CreateGraph());
            scene.Export(Path.Combine(dir, "out"));
            scene.ExportLocalisationMetadata(Path.Combine(dir, "out"));

            // Forward slashes and an ordinal sort keep the comparison independent of the
            // platform's path separator and culture.
            var pngs = Directory.GetFiles(Path.Combine(dir, "out"), "*.png", SearchOption.AllDirectories);
            var names = new List<string>();
            foreach (var png in pngs)
            {
                names.Add(Path.GetRelativePath(Path.Combine(dir, "out"), png).Replace('\\', '/'));
            }
            names.Sort(StringComparer.Ordinal);
            // There are nine PNGs: the background sits at the root and each group's layers sit in
            // a folder named after the group. Neither origin nor //notes appears.
            Assert.Equal(new[] { "background.png", "blocker_door/item.png", "blocker_door/shadow.png", "clue_1/hit.png", "clue_1/item.png", "key/item.png", "lamp/cast.png", "lamp/cover.png", "lamp/item.png" }, names);

            // The lamp's item: top row (200,100,50,255), bottom row (0,0,255,128), 3 by 2.
            var lamp = ReadPng(Path.Combine(dir, "out", "lamp", "item.png"));
            Assert.Equal(new byte[] { 200, 100, 50, 255 }, lamp[0]);
            // Index 5 is the last of the 3 by 2 item's six pixels, in its bottom row.
            Assert.Equal(new byte[] { 0, 0, 255, 128 }, lamp[5]);
            // The 8 by 6 background has 48 pixels, so index 47 is its bottom-right one. Its three
            // grey channels come back with an opaque alpha of 255 added.
            Assert.Equal(new byte[] { 90, 90, 90, 255 }, ReadPng(Path.Combine(dir, "out", "background.png"))[47]);

            var items = JObject.Parse(File.ReadAllText(Path.Combine(dir, "out", "items.json")));
            // ToNames keeps the JSON key order, so this checks the order in which items.json lists
            // the items, not only the set.
            Assert.Equal(new[] { "lamp", "key", "clue_1" }, ToNames(items));
            // Each area is an item layer's bounds, so LampItem(2, 3, 3, 2) gives left 2, top 3,
            // width 3, height 2.
            Assert.Equal("2 3 3 2", Area(items["lamp"]));
            Assert.Equal("1 1 2 2", Area(items["key"]));
            Assert.Equal("6 4 1 1", Area(items["clue_1"]));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RootLayerThatIsNeitherGroupNorBackgroundIsRejected()
        {
            var psd = new PsdWriter();
            psd.Layer("background", 0, 0, 4, 4, 3, 90);
            // The sticker layer sits at the root, outside any group and not named background.
            psd.Layer("sticker", 1, 1, 1, 1, 4, 10);
            var path = psd.Save();

            var file = path.CreateAndLoad();
            // The constructor throws before any Export, and the exception message names the
            // offending layer.
            var error = Assert.Throws<HiddenObjectScenePSDException>(() => new HiddenObjectScenePSD(file, file.CreateGraph()));
            Assert.Contains("sticker", error.Message);
            Directory.Delete(Path.GetDirectoryName(path), true);
        }

        private static List<string> ToNames(JObject items)
        {
            var names = new List<string>();
            foreach (var item in items)
            {
                names.Add(item.Key);
            }
            return names;
        }

        private static string Area(JToken area)
        {
            // Each JToken turns into its text, so integer fields give a string such as "2 3 3 2".
            return area["left"] + " " + area["top"] + " " + area["width"] + " " + area["height"];
        }

        /// <summary>The RGBA pixels of an 8-bit RGBA PNG, top row first.</summary>
        private static List<byte[]> ReadPng(string path)
        {
            var png = File.ReadAllBytes(path);
            // After the 8 signature bytes come the IHDR chunk's 4-byte length and 4-byte type, so
            // bytes 16 to 19 hold the big-endian width.
            var width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            var idat = new MemoryStream();
            for (var at = 8; at < png.Length;)
            {
                // A chunk is length, type, data and a 4-byte CRC, so the next chunk starts length
                // + 12 bytes on. All IDAT data is joined because one zlib stream may span several
                // chunks.
                var length = (png[at] << 24) | (png[at + 1] << 16) | (png[at + 2] << 8) | png[at + 3];
                if (Encoding.ASCII.GetString(png, at + 4, 4) == "IDAT")
                {
                    idat.Write(png, at + 8, length);
                }
                at += length + 12;
            }
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                zlib.CopyTo(raw);
            }
            var bytes = raw.ToArray();
            var pixels = new List<byte[]>();
            // Each row is one filter-type byte followed by width * 4 RGBA bytes. For width 3 that
            // is 13 bytes per row, so 26 inflated bytes give two rows. The filter byte is skipped
            // and the rest is read as it stands.
            for (var row = 0; row * (width * 4 + 1) < bytes.Length; row++)
            {
                for (var x = 0; x < width; x++)
                {
                    pixels.Add(new ArraySegment<byte>(bytes, row * (width * 4 + 1) + 1 + x * 4, 4).ToArray());
                }
            }
            return pixels;
        }

        /// <summary>
        /// Writes an 8-bit RGB PSD file; layers are added bottom first, as the file keeps them, and
        /// a group is its end marker, its layers, then the group record.
        /// </summary>
        private class PsdWriter
        {
            /// <summary>
            /// The PSD layout puts all layer records before any channel data, so both parts are
            /// buffered until Save joins them.
            /// </summary>
            private readonly MemoryStream records = new MemoryStream();
            private readonly MemoryStream channels = new MemoryStream();
            /// <summary>
            /// The layer count written first in Save counts group records and end markers as well.
            /// </summary>
            private int count;

            public void Layer(string name, int left, int top, int width, int height, int channelCount, byte grey, bool rle = false)
            {
                // Channels 0 to 2 get grey and channel 3, when present, gets 255. A 4-channel
                // layer is therefore fully opaque, and a 3-channel one has no alpha.
                var data = new byte[channelCount][];
                for (var c = 0; c < channelCount; c++)
                {
                    data[c] = new byte[width * height];
                    Array.Fill(data[c], c == 3 ? (byte)255 : grey);
                }
                // Section -1 adds no lsct block, which marks an ordinary layer.
                Add(name, left, top, width, height, data, -1, rle);
            }

            public void LampItem(int left, int top, int width, int height)
            {
                // The top row of the channel is first and every later row is rest. For a 3 by 2
                // item that is three bytes of first followed by three of rest.
                byte[] Rows(byte first, byte rest)
                {
                    var channel = new byte[width * height];
                    Array.Fill(channel, first, 0, width);
                    Array.Fill(channel, rest, width, width * (height - 1));
                    return channel;
                }
                // Channel 3 is alpha, 255 on the top row and 128 below, giving the colours the
                // export test checks.
                Add("item", left, top, width, height, new[] { Rows(200, 0), Rows(100, 0), Rows(50, 255), Rows(255, 128) }, -1, false);
            }

            public void Group(string name)
            {
                // A group record has empty bounds and four empty channels. Its lsct section type 1
                // marks an open folder.
                Add(name, 0, 0, 0, 0, new byte[4][], 1, false);
            }

            public void GroupEnd()
            {
                // Section type 3 marks the divider where a group's layers begin in this
                // bottom-first order.
                Add("</Layer group>", 0, 0, 0, 0, new byte[4][], 3, false);
            }

            public string Save()
            {
                // A fresh GUID-named temp folder per call lets the test delete everything it wrote
                // in one call.
                var dir = Path.Combine(Path.GetTempPath(), "psd-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                var info = new MemoryStream();
                // Layer info is the 2-byte layer count, then every record, then all channel data,
                // padded to an even length.
                Int(info, 2, count);
                records.WriteTo(info);
                channels.WriteTo(info);
                if (info.Length % 2 == 1)
                {
                    info.WriteByte(0);
                }
                var file = new MemoryStream();
                // The PSD header is the signature, version 1, six reserved zero bytes, 3 channels,
                // height 1, width 1, 8 bits per channel and colour mode 3 (RGB).
                file.Write(Encoding.ASCII.GetBytes("8BPS"));
                Int(file, 2, 1);
                file.Write(new byte[6]);
                Int(file, 2, 3);
                Int(file, 4, 1);
                Int(file, 4, 1);
                Int(file, 2, 8);
                Int(file, 2, 3);
                Int(file, 4, 0);
                Int(file, 4, 0);
                // The layer and mask section also holds its own 4-byte layer info length and the
                // 4-byte global mask length written after info, hence info.Length + 8.
                Int(file, 4, info.Length + 8);
                Int(file, 4, info.Length);
                info.WriteTo(file);
                // The global layer mask info has length zero. The merged image follows as
                // compression 0 and three raw bytes, one per channel of the 1 by 1 canvas.
                Int(file, 4, 0);
                Int(file, 2, 0);
                file.Write(new byte[3]);
                var path = Path.Combine(dir, "scene.psd");
                File.WriteAllBytes(path, file.ToArray());
                return path;
            }

            private void Add(string name, int left, int top, int width, int height, byte[][] data, int section, bool rle)
            {
                count++;
                // Bounds are stored top, left, bottom, right, so bottom and right are derived from
                // the size.
                Int(records, 4, top);
                Int(records, 4, left);
                Int(records, 4, top + height);
                Int(records, 4, left + width);
                Int(records, 2, data.Length);
                var encoded = new List<byte[]>();
                for (var c = 0; c < data.Length; c++)
                {
                    // Null channels, as in group records, encode to the 2-byte compression header
                    // alone.
                    encoded.Add(Encode(data[c] ?? new byte[0], width, height, rle));
                    // Channel id -1 is the PSD transparency mask, so the fourth channel is alpha
                    // and the first three are red, green and blue.
                    Int(records, 2, c == 3 ? -1 : c);
                    // The length stored in the record includes the 2-byte compression header,
                    // matching the bytes appended to channels.
                    Int(records, 4, encoded[c].Length);
                    channels.Write(encoded[c]);
                }
                // Normal blend mode, then opacity 255, clipping 0, flags 0 and a filler byte.
                records.Write(Encoding.ASCII.GetBytes("8BIMnorm"));
                records.Write(new byte[] { 255, 0, 0, 0 });
                var extra = new MemoryStream();
                // Eight zero bytes are the empty layer-mask length and blending-ranges length.
                Int(extra, 8, 0);
                // The name is a Pascal string padded so that the length byte plus the text is a
                // multiple of 4. For example, "item" takes 5 bytes plus 3 of padding.
                extra.WriteByte((byte)name.Length);
                extra.Write(Encoding.ASCII.GetBytes(name));
                extra.Write(new byte[(4 - (name.Length + 1) % 4) % 4]);
                if (section >= 0)
                {
                    extra.Write(Encoding.ASCII.GetBytes("8BIMlsct"));
                    Int(extra, 4, 4);
                    Int(extra, 4, section);
                }
                Int(records, 4, extra.Length);
                extra.WriteTo(records);
            }

            /// <summary>Compression 0 (raw) or 1 (row byte counts, then each row in PackBits runs).</summary>
            private static byte[] Encode(byte[] channel, int width, int height, bool rle)
            {
                var stream = new MemoryStream();
                Int(stream, 2, rle ? 1 : 0);
                if (!rle)
                {
                    stream.Write(channel);
                    return stream.ToArray();
                }
                var rows = new List<byte>();
                var counts = new List<int>();
                // Each row is encoded on its own, because the format stores a byte count per row
                // ahead of all the row data.
                for (var y = 0; y < height; y++)
                {
                    var start = rows.Count;
                    for (var x = 0; x < width;)
                    {
                        var run = 1;
                        // A run stops at the row end or at 128 bytes, the longest repeat a
                        // PackBits header can express.
                        while (x + run < width && run < 128 && channel[y * width + x + run] == channel[y * width + x])
                        {
                            run++;
                        }
                        // Header 1 - run, read as a signed byte, repeats the next byte run times.
                        // A run of 8 gives -7 (stored as 249), and a run of 1 gives 0, meaning one
                        // literal byte. Only this header form is ever written.
                        rows.Add((byte)(1 - run));
                        rows.Add(channel[y * width + x]);
                        x += run;
                    }
                    // An 8-wide background row of grey 90 becomes two bytes, so its count is 2.
                    counts.Add(rows.Count - start);
                }
                // All row counts come first as 2-byte values, then the rows in the same order.
                foreach (var n in counts)
                {
                    Int(stream, 2, n);
                }
                stream.Write(rows.ToArray());
                return stream.ToArray();
            }

            private static void Int(Stream stream, int size, long value)
            {
                // Writes the low size bytes of value big-endian, so -1 in 2 bytes becomes 255,
                // 255.
                for (var i = size - 1; i >= 0; i--)
                {
                    stream.WriteByte((byte)(value >> (8 * i)));
                }
            }
        }
    }
}
