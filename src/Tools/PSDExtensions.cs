/*
 * Loads a PSD file and turns its flat layer list into a tree of PSDGraphNode objects under a root
 * node that has no layer.
 */
using System.Collections.Generic;
using PsdParser;
using UnityEngine;

namespace Alsanor.Adv5.Tools 
{
    public static class PSDExtensions
    {
        public static PSD CreateAndLoad(this string file)
        {
            var psd = new PSD();
            psd.loadHeader(file);
            psd.loadData();
            return psd;
        }
        
        public static PSDGraphNode CreateGraph(this PSD psd)
        {
            var start = psd.layerInfo.layers.Length - 1;
            var root = new PSDGraphNode();
            root.Layer = null;
            var parents = new Stack<PSDGraphNode>();
            parents.Push(root);

            // Walks the layers from the last index to the first. A group layer is pushed as the
            // open parent, and a plain layer becomes a child of the open parent. A layer named as
            // a group end pops the open group and attaches it to the parent below it, so a group
            // joins the tree only when its end marker is reached.
            for (var i = start; i >= 0; i--)
            {
                var layer = psd.layerInfo.layers[i];
                var node = new PSDGraphNode();
                node.Layer = layer;

                if (layer.IsLayerGroup())
                {
                    parents.Push(node);
                }
                else if (layer.IsPlainLayer())
                {
                    var child = node;
                    var parent = parents.Peek();
                    AddChild(parent, child);
                }

                if (layer.name.StartsWith("</Layer group>") || layer.name.StartsWith("</Layer set>"))
                {
                    var child = parents.Pop();
                    var parent = parents.Peek();
                    AddChild(parent, child);
                }
            }

            return root;
        }

        private static void AddChild(PSDGraphNode parent, PSDGraphNode child)
        {
            // Links both ways, so nodes can also walk upward through Parent, as ParseLayers does.
            parent.Children.Add(child);
            child.Parent = parent;
        }
    }
}
