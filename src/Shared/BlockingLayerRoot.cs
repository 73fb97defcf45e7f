using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Shared
{
    /// <summary>
    /// A full-screen layer that catches all input, with a spinner, while the game waits (e.g. for
    /// the store).
    /// </summary>
    public class BlockingLayerRoot : SceneRoot<BlockingLayerRoot, BlockingLayerController>
    {
        public CanvasGroup CanvasGroup;
        public GameObject Spinner;
    }
}
