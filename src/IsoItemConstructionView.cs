/*
 * Exposes the construction scaffold's animator, animation event dispatcher, sprites and confetti
 * that the construction view controller animates and sorts.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

public class IsoItemConstructionView : MonoBehaviour
{
	public Animator Animator;
	public AnimationEventDispatcher AnimationEventDispatcher;
	public SpriteRenderer FrontSprite;
	public SpriteRenderer BackSprite;
	public ParticleSystem ConstructionConfetti;

	[Header("animation layers")]
	public SpriteRenderer GlowSprite;
	public SpriteRenderer BowSprite;
	public SpriteRenderer BowSeqSprite;
}
