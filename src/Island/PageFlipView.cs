using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The page that turns over the photobook; its animator has one trigger per turn.
    /// </summary>
    public class PageFlipView : MonoBehaviour
    {
        public Animator Animator;
        public float FlipDuration = 0.4f;
    }
}
