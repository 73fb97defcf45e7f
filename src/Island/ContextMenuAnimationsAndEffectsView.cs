using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Holds the settings of the context menu panel animation.
    /// </summary>
    public class ContextMenuAnimationsAndEffectsView : MonoBehaviour
    {
        public ContextMenuPanelAnimationData ContextMenuPanelAnimationData = new ContextMenuPanelAnimationData();
    }
}
