/*
 * Name tests for isometric item layers: level layers, connectable groups and numbered connectable
 * layers.
 */
using System;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
	public static class PSDLayerIsoItemsExtensions
	{
		public static bool IsIsoItemLevel(this PSDLayer layer)
		{
			return layer.name.StartsWith("level");
		}

		public static bool IsConnectableGroup(this PSDLayer layer)
		{
			return layer.IsLayerGroup() && layer.name == "connectable";
		}

		public static bool IsConnectable(this PSDLayer layer)
		{
			// Any name that parses as an int, such as 3 or -1, counts as connectable.
			return int.TryParse(layer.name, out _);
		}

		public static int IsoItemLevel(this PSDLayer layer)
		{
			// Takes the text after the level prefix, so level12 gives 12; int.Parse throws if the
			// rest is not a number.
			string level = layer.name.Substring("level".Length, layer.name.Length - "level".Length);
			return int.Parse(level);
		}
	}
}
