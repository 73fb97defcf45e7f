/*
 * Holds the renderers, tint colour and sprite animator that an item view controller drives.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
	public class IsoItemView : MonoBehaviour
	{
		public Color SelectionColor;
		public List<SpriteRenderer> GroundTiles;
		public SpriteRenderer Item;
		public SpriteRenderer Shadow;
		public SpriteAnimator Animator;
	}
}
