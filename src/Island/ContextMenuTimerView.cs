/*
 * Holds the labels, the timer panel with its diamond and time texts, the cancel, speed-up and
 * collect-coins buttons, and the speed-up animator of a timer-style context menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class ContextMenuTimerView : MonoBehaviour
	{
		public TextMeshProUGUI TitleText = null;
		public TextMeshProUGUI LevelText = null;
		public TextMeshProUGUI FlowersText = null;
		public TextMeshProUGUI CompleteButtonText = null;

		public GameObject TimerPanel;
		public TextMeshProUGUI DiamondsText;
		public TextMeshProUGUI TimerText;
		public Button CancelButton;
		public Button SpeedupButton;

		public Button CollectCoinsButton;

		public Animator SpeedupAnimator;
	}
}
