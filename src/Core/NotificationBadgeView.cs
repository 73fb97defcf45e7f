using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Small badge on a button showing a count or an exclamation mark; the animator pops it in.
    /// </summary>
    public class NotificationBadgeView : MonoBehaviour
    {
        public GameObject Badge;
        public TextMeshProUGUI AmountText;
        public Animator Animator;
    }
}
