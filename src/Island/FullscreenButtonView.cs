/*
 * References for the fullscreen toggle: one sprite per mode, the image showing it, and the touch
 * receiver.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
	public class FullscreenButtonView : MonoBehaviour
	{
		public Sprite FullscreenSprite;
		public Sprite WindowSprite;
		public Image ButtonImage;
		public TouchInteractionReceiver TouchInteractionReceiver;
	}
}
