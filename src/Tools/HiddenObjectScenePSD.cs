/*
 * Reads a hidden-object scene from a parsed PSD layer graph and exports it as PNG files plus an
 * items.json file. The constructor walks the graph once: it sorts layer groups into clues,
 * blockers and items, takes the background layer, and attaches plain layers to the group seen
 * last. Export then writes the PNGs of every group and the background. ExportLocalisationMetadata
 * writes the item areas, plus one PNG for each item and clue group's Item.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PsdParser;

namespace Alsanor.Adv5.Tools
{ 
    public class HiddenObjectScenePSD : ScenePSD
    {
        public ScenePSDLayer Background;

        public List<ScenePSDLayerGroup> Clues = new List<ScenePSDLayerGroup>();
        public List<ScenePSDLayerGroup> Items = new List<ScenePSDLayerGroup>();
        public List<ScenePSDLayerGroup> Blockers = new List<ScenePSDLayerGroup>();

        public HiddenObjectScenePSD(PSD psd, PSDGraphNode graph) : base(psd, graph)
        {
            ParseLayers();
            TryReportErrors();
        }

        public override void Export(string targetDirectory)
        {
            Export(Clues, targetDirectory);
            Export(Items, targetDirectory);
            Export(Blockers, targetDirectory);
            ExportBackground(Background, targetDirectory);
            TryReportErrors();
        }

        public void ExportLocalisationMetadata(string targetDirectory)
        {
            ExportMetadata(targetDirectory);
            ExportItemComponents(targetDirectory, Items);
            ExportItemComponents(targetDirectory, Clues);
        }

        private void ParseLayers()
        {
            ScenePSDLayerGroup current = null;

            // Relies on the traversal visiting a group before the layers inside it, since those
            // layers are added to current, the most recent group.
            foreach (var node in graph.GetUnignored())
            {
                if (node == graph)
                {
                    continue;
                }

                var layer = node.Layer;

                // Position in the PSD's own layer array, or -1 if the layer is not in it; passed
                // on as the export order.
                var scenePSDOrder = System.Array.IndexOf(psd.layerInfo.layers, layer);

                if(layer.IsLayerGroup())
                {
                    current = CreateInteractable(layer);

                    // Prefix checks: a group whose name starts with clue is a clue, one starting
                    // with blocker_ is a blocker, and any other group is an item.
                    if(layer.IsClue())
                    {
                        Clues.Add(current);
                    }
                    else if(layer.IsBlocker())
                    {
                        Blockers.Add(current);
                    }
                    else
                    {
                        Items.Add(current);
                    }

                    continue;
                }

                // Checked before the parent test, so a background-named layer inside a group still
                // becomes the background; a later one replaces an earlier one.
                if(layer.IsBackground())
                {
                    Background = CreateBackground(string.Empty, layer, scenePSDOrder);
                    continue;
                }

                if (!node.Parent.IsRoot)
                {
                    CreateInteractableComponent(layer, scenePSDOrder, current);
                    continue;
                }

                // Any other plain layer directly under the root stops parsing with an exception.
                throw new HiddenObjectScenePSDException(string.Format("{0} : Found invalid root layer named {1}. Please ignore layers with '//'", psd.fileName, node.Name));
            }
        }

        private void Export(List<ScenePSDLayerGroup> interactables, string targetDirectory) 
        {
            foreach(var item in interactables)
            {
                item.ExportPNGs(targetDirectory);
            }
        }
        
        private void ExportMetadata(string targetDirectory)
        {
			// Dictionary.Add throws on a name already present, so item and clue group names must
			// be unique across both lists.
			var items = new Dictionary<string, PSDRect>();
			foreach(var item in Items)
			{
				items.Add(item.Name, item.Item.Layer.area);
			}
			foreach(var item in Clues)
			{
				items.Add(item.Name, item.Item.Layer.area);
			}
            {
                var json = JsonConvert.SerializeObject(items);

                {
                    var path = Path.Combine(targetDirectory, "items.json");
                    // Overwrites any existing items.json in the target directory.
                    File.WriteAllText(path, json);
                }
            }
        }

        private void ExportItemComponents(string targetDirectory, List<ScenePSDLayerGroup> groups)
        {
            foreach(var group in groups)
            {
                group.ExportPNG(group.Item, targetDirectory);
            }
        }
    }
}
