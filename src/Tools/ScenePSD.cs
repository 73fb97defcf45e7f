/*
 * Subclasses walk the layer tree in Export, calling CreateInteractable for each group,
 * CreateInteractableComponent for each layer inside it, and CreateBackground and ExportBackground
 * for the backdrop. Problems are collected in a list rather than thrown at once, so one run
 * reports them all. TryReportErrors comes last: it checks each registered group for an item only
 * when called, then throws one exception carrying every collected message.
 */
using System.Collections.Generic;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
    /// <summary>
    /// Base of the scene imports: holds the file and its layer tree, builds the scene layers and
    /// gathers the problems found on the way.
    /// </summary>
    public abstract class ScenePSD
    {
        protected readonly PSD psd;
        protected readonly PSDGraphNode graph;

        private readonly List<ScenePSDLayerGroup> interactables = new List<ScenePSDLayerGroup>();
        private readonly List<string> errors = new List<string>();

        protected ScenePSD(PSD psd, PSDGraphNode graph)
        {
            this.psd = psd;
            this.graph = graph;
        }

        public abstract void Export(string targetDirectory);

        protected ScenePSDLayerGroup CreateInteractable(PSDLayer layer)
        {
            // Registering the group here is what lets TryReportErrors flag it later when no item
            // layer arrived.
            var group = new ScenePSDLayerGroup(layer.name);
            interactables.Add(group);
            return group;
        }

        protected ScenePSDLayer CreateBackground(string prefix, PSDLayer layer, int order)
        {
            // Prefix and layer name are joined with no separator, and the result becomes the PNG
            // file name; a background is not registered as an interactable.
            return new ScenePSDLayer(prefix + layer.name, layer, order);
        }

        /// <summary>
        /// Puts the layer in the group's part of the same name; an unknown name or a second layer
        /// for one part is an error.
        /// </summary>
        protected void CreateInteractableComponent(PSDLayer layer, int order, ScenePSDLayerGroup group)
        {
            var component = new ScenePSDLayer(layer.name, layer, order);

            // The checks run in this order, so a layer that matches more than one test lands in
            // the first matching slot.
            if (layer.IsItem())
            {
                group.Item = Assign(group, group.Item, component);
            }
            else if (layer.IsCover())
            {
                group.Cover = Assign(group, group.Cover, component);
            }
            else if (layer.IsCast())
            {
                group.Cast = Assign(group, group.Cast, component);
            }
            else if (layer.IsHit())
            {
                group.Hit = Assign(group, group.Hit, component);
            }
            else if (layer.IsItemOrigin())
            {
                group.Origin = Assign(group, group.Origin, component);
            }
            else if (layer.IsShadow())
            {
                group.Shadow = Assign(group, group.Shadow, component);
            }
            else
            {
                errors.Add(string.Format("{0} : Found unknown layer named {1}", group.Name, layer.name));
            }
        }

        private ScenePSDLayer Assign(ScenePSDLayerGroup group, ScenePSDLayer current, ScenePSDLayer component)
        {
            // A duplicate leaves the first layer in its slot and only records an error naming the
            // later one.
            if (current != null)
            {
                errors.Add(string.Format("{0} : Found more than one layer named {1}", group.Name, component.Name));
                return current;
            }

            return component;
        }

        protected void ExportBackground(ScenePSDLayer background, string targetDirectory)
        {
            if (background == null)
            {
                // Recorded, not thrown, so the rest of the export still runs and its problems are
                // gathered too.
                errors.Add("Found no background layer");
                return;
            }

            background.ExportPNG(targetDirectory);
        }

        /// <summary>
        /// Throws with every problem found so far, each group without an item layer among them.
        /// </summary>
        protected void TryReportErrors()
        {
            foreach (var group in interactables)
            {
                if (group.Item == null)
                {
                    errors.Add(string.Format("{0} : Found no layer named {1}", group.Name, PSDConstants.ItemIdentifier));
                }
            }

            if (errors.Count == 0)
            {
                return;
            }

            // Only the first message gets the file name; two errors give "file : first" and then
            // "second" on its own line.
            var message = psd.fileName + " : " + string.Join("\n", errors);
            // Cleared before the throw so a later call starts empty; the group list is kept, so a
            // missing item is reported again.
            errors.Clear();
            throw new HiddenObjectScenePSDException(message);
        }
    }
}
