/*
 * Holds the Unity UI references for the construction context menu: the title, the complete-button
 * text, a timer panel with diamonds and timer texts, the cancel and speed-up buttons, and the
 * speed-up animator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class ContextMenuConstructionView : MonoBehaviour
    {
        public TextMeshProUGUI TitleText;

        public TextMeshProUGUI CompleteButtonText;

        public GameObject TimerPanel;
        public TextMeshProUGUI DiamondsText;
        public TextMeshProUGUI TimerText;
        public Button CancelButton;
        public Button SpeedupButton;
        public Animator SpeedupAnimator;
    }
}
