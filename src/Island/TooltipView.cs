using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// A bubble above an island item; tapping it runs the item's tooltip action.
    /// </summary>
    public class TooltipView : MonoBehaviour
    {
        public Button Button;
        public UIFollowWorldPosition FollowWorldPosition;
    }
}
