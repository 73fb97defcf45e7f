using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The drawer at the screen's edge that opens to take a found chest.
    /// </summary>
    public class DrawerView : MonoBehaviour
    {
        public Animator Animator;
        public Image ChestImage;
        public RectTransform ChestTarget;
    }
}
