using System.IO;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
    /// <summary>
    /// A layer the scene uses, with the name its PNG is written under and its index in the file
    /// (the sort order).
    /// </summary>
    public class ScenePSDLayer
    {
        public string Name;
        public PSDLayer Layer;
        public int Order;

        public ScenePSDLayer(string name, PSDLayer layer, int order)
        {
            Name = name;
            Layer = layer;
            Order = order;
        }

        public void ExportPNG(string targetDirectory)
        {
            Layer.ExportPNG(Path.Combine(targetDirectory, Name + ".png"));
        }
    }
}
