using System.Collections.Generic;
using PsdParser;

namespace Alsanor.Adv5.Tools
{
    /// <summary>
    /// One layer of a PSD file in its group tree; the root holds no layer.
    /// </summary>
    public class PSDGraphNode
    {
        public PSDLayer Layer;
        public PSDGraphNode Parent;
        public List<PSDGraphNode> Children = new List<PSDGraphNode>();

        public bool IsRoot
        {
            get { return Parent == null; }
        }

        public string Name
        {
            get { return Layer == null ? string.Empty : Layer.name; }
        }

        /// <summary>
        /// This node and its descendants, each group before its children; an ignored layer is
        /// left out with everything under it.
        /// </summary>
        public IEnumerable<PSDGraphNode> GetUnignored()
        {
            if (Layer != null && Layer.IsIgnored())
            {
                yield break;
            }

            yield return this;

            foreach (var child in Children)
            {
                foreach (var node in child.GetUnignored())
                {
                    yield return node;
                }
            }
        }
    }
}
