using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// One entry of the list of items to find at the bottom of the scene.
    /// </summary>
    public class ItemNameView : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public Animator Animator;
    }
}
