using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A side button with a notification badge; ButtonTransform is where popups opened from it
    /// start.
    /// </summary>
    public class NotificationButtonView : MonoBehaviour
    {
        public Button Button;
        public RectTransform ButtonTransform;
        public NotificationBadgeView NotificationBadge;
    }
}
