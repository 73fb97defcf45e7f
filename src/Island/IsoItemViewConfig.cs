/*
 * One item's assets for one level, keyed by Id and Level in the sprite registry.
 */
using UnityEngine;

namespace Alsanor.Adv5.Island
{
	public class IsoItemViewConfig : ScriptableObject
	{
		public string Id;
		public int Level;
		public Sprite Item;
		public Sprite Shadow;
		public PolygonCollider2D Hit;
		public Sprite Shop;
		public Sprite[] Connectables;
		public Sprite[] Animations;
	}
}
