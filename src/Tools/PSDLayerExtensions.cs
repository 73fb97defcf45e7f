/*
 * Converts PSD layer pixel data into Unity textures and PNG files, and computes sprite pivots from
 * an origin layer. ExportPNG builds a texture sized to the layer's area from Pixels, which reads
 * every pixel through ColorAt from the merged channel bytes.
 */
using System.IO;
using UnityEngine;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
	public static class PSDLayerExtensions
	{
		public static bool IsLayerGroup(this PSDLayer layer)
		{
			return layer.groupStarted;
		}

		public static bool IsPlainLayer(this PSDLayer layer)
		{
			return layer.groupStatus == LayerGroupStatus.None;
		}

		public static void ExportPNG(this PSDLayer layer, string targetFile)
		{
			// The temporary texture is destroyed right after encoding, before the file is written.
			Texture2D texture = new Texture2D(layer.Width(), layer.Height(), layer.Format(), false);
			texture.SetPixels32(layer.Pixels());
			texture.Apply();
			byte[] bytes = texture.EncodeToPNG();
			Object.DestroyImmediate(texture);
			string directory = Path.GetDirectoryName(targetFile);
			// Missing directories on the target path are created first; an existing file is
			// overwritten.
			if(!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllBytes(targetFile, bytes);
		}

		public static int Width(this PSDLayer layer)
		{
			return layer.area.width;
		}

		public static int Height(this PSDLayer layer)
		{
			return layer.area.height;
		}

		public static TextureFormat Format(this PSDLayer layer)
		{
			// Three channels mean no alpha, so RGB24; any other count uses ARGB32.
			return layer.channels.Length == 3 ? TextureFormat.RGB24 : TextureFormat.ARGB32;
		}

		/// <summary>
		/// Returns the pivot as a fraction of the layer size, measured from the bottom left: with
		/// the origin at left 100, top 50 and a layer at left 80, top 40, 40 wide and 20 high, the
		/// offset is (20, 10) and the pivot (0.5, 0.5).
		/// </summary>
		public static Vector2 SpritePivot(this PSDLayer layer, PSDLayer origin)
		{
			// Origin - XY top left
			Vector2 origin2d = new Vector2(0f, 1f);

			// Axis = top left of origin layer
			Vector2 axis = new Vector2((float)origin.area.left, (float)origin.area.top);

			// Relative image size                                                                                                // Layer Origin - XY top left
			Vector2 layerSize = new Vector2((float)layer.area.width, (float)layer.area.height);
			Vector2 layerOrigin = new Vector2((float)layer.area.left, (float)layer.area.top);

			// Axis position relative to Layer Origin - XY
			Vector2 axisRelative = new Vector2(axis.x - layerOrigin.x, axis.y - layerOrigin.y);

			// Sweet spot position relative to Origin
			Vector2 spritePivot = new Vector2(origin2d.x + (axisRelative.x / layerSize.x), origin2d.y - (axisRelative.y / layerSize.y));

			return spritePivot;
		}
		public static Color32[] Pixels(this PSDLayer layer)
		{
			int width = layer.Width();
			int height = layer.Height();
			Color32[] pixels = new Color32[width * height];
			byte[] bytes = layer.mergeChannels();
			int pixelCount = 0;
			// Rows are read from last to first, so the array starts with the bottom row, as
			// SetPixels32 expects.
			for(int y = height - 1; y >= 0; y--)
			{
				for(int x = 0; x < width; x++)
				{
					ref Color32 pixel = ref pixels[pixelCount++];
					pixel = layer.ColorAt(x, y, bytes);
				}
			}
			return pixels;
		}

		private static Color32 ColorAt(this PSDLayer layer, int x, int y, byte[] bytes)
		{
			int channels = layer.channels.Length;
			Color32 color = new Color32(0, 0, 0, 1);
			// Byte offset: channels bytes per pixel along a row and pitch bytes per row.
			int index = x * channels + y * layer.pitch;
			if(channels == 4)
			{
				// Bytes are stored blue, green, red, alpha.
				color.b = bytes[index++];
				color.g = bytes[index++];
				color.r = bytes[index++];
				color.a = bytes[index++];
			}
			else
			{
				color.b = bytes[index++];
				color.g = bytes[index++];
				color.r = bytes[index++];
				// Without a fourth channel the pixel is fully opaque.
				color.a = 255;
			}
			return color;
		}
	}
}
