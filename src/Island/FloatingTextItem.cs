/*
 * Holds the text label and the world-position follower of one spawned floating text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
	public class FloatingTextItem : MonoBehaviour
	{
		public TextMeshProUGUI Text;
		public UIFollowWorldPosition FollowWorldPosition;
	}
}
