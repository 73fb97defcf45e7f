/*
 * View holding a speech bubble's animator and text label.
 */
using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Tutorial
{
    public class SpeechBubbleView : MonoBehaviour
    {
        public Animator Animator;
        public TextMeshProUGUI Text;
    }
}
