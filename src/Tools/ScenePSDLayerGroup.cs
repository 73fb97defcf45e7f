using System.Collections.Generic;
using System.IO;

namespace Alsanor.Adv5.Tools
{
    /// <summary>
    /// A group of the scene (item, clue or blocker) and its layers sorted by the names in
    /// PSDConstants. The images go to a folder named after the group.
    /// </summary>
    public class ScenePSDLayerGroup
    {
        public string Name;

        public ScenePSDLayer Item;
        public ScenePSDLayer Cover;
        public ScenePSDLayer Cast;
        public ScenePSDLayer Hit;
        public ScenePSDLayer Origin;
        public ScenePSDLayer Shadow;

        public ScenePSDLayerGroup(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Writes the image layers; the origin only marks a position and has no image.
        /// </summary>
        public void ExportPNGs(string targetDirectory)
        {
            foreach (var layer in new List<ScenePSDLayer> { Item, Cover, Cast, Hit, Shadow })
            {
                if (layer != null)
                {
                    ExportPNG(layer, targetDirectory);
                }
            }
        }

        public void ExportPNG(ScenePSDLayer layer, string targetDirectory)
        {
            layer.ExportPNG(Path.Combine(targetDirectory, Name));
        }
    }
}
