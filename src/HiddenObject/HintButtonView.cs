using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The hint button; its fill shows the cooldown running out.
    /// </summary>
    public class HintButtonView : MonoBehaviour
    {
        public Button Button;
        public Image CooldownFill;
    }
}
