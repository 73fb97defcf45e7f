using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Bubble over an item being built or upgraded: the time left while it runs, the finish button
    /// once it is done.
    /// </summary>
    public class TimerTooltipView : TooltipView
    {
        public GameObject TimerContainer;
        public TextMeshProUGUI TimerText;
        public Image TimerProgress;
        public Button TimerFinishedButton;
    }
}
