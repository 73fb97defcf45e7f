/*
 * Holds the scene references a CaptionPanelController works on: sorting orders, sprites to fade,
 * particle systems and the character anchor.
 */
using UnityEngine;

namespace Alsanor.Adv5.Tutorial
{
	public class CaptionPanelView : MonoBehaviour
	{
        public int SortingOrder;
        public SpriteRenderer[] SpriteRenderers;
        public ParticleSystem[] ParticleSystems;
        public Transform CharacterAnchor;
        public int CharacterSortingOrder;
	}
}
