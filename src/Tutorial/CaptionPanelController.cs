/*
 * Drives one caption panel view. It loads a character into the panel's anchor, hides the panel by
 * zeroing sprite alphas, toggles the view's game object, and fades the panel in or out with
 * DOTween. Init must be called with a view first, because every other method reads the stored
 * view. Fades only animate and never activate or deactivate anything; FunnelCaptionsController
 * handles that itself, activating a panel before a fade and deactivating the outgoing one in the
 * onComplete callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Shared;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class CaptionPanelController
    {
        [Inject] public InjectionFactory InjectionFactory { get; private set; }

        private CaptionPanelView view;

        public void Init(CaptionPanelView view)
        {
            this.view = view;
        }

        public IEnumerator LoadCharacter(string characterId, string mood, int facing)
        {
            var characterController = InjectionFactory.Create<UICharacterController>();
            // The character is shown at once while its load task may still be running; the
            // returned enumerator finishes only when loading is done.
            var characterLoadTask = characterController.Init(view.CharacterAnchor, characterId, mood, facing, 115, LayerConstants.Default, view.CharacterSortingOrder);
            characterController.ShowImmediate();
            return characterLoadTask.Await();
        }

        /// <summary>
        /// Alpha is zeroed so that a later FadeIn, which tweens alpha to 1, starts from fully
        /// transparent.
        /// </summary>
        public void SetupAsHidden()
        {
            foreach (var spriteRenderer in view.SpriteRenderers)
            {
                spriteRenderer.color = spriteRenderer.color.SetAlpha(0);
            }
            SetActive(false);
        }

        public void SetActive(bool status)
        {
            view.gameObject.SetActive(status);
        }

        public int GetSortingOrder()
        {
            return view.SortingOrder;
        }

        public void FadeIn(float duration, Action onComplete)
        {
            var fadeInCaptionSequence = DOTween.Sequence();
            foreach (var spriteRenderer in view.SpriteRenderers)
            {
                fadeInCaptionSequence.Join(spriteRenderer.DOFade(1, duration));
            }
            // Join runs all the sprite fades in parallel, so the callback fires once the whole
            // joined group has finished.
            fadeInCaptionSequence.OnComplete(() => onComplete());
        }

        public void FadeOut(float duration, Action onComplete)
        {
            var fadeOutCaptionSequence = DOTween.Sequence();
            foreach (var spriteRenderer in view.SpriteRenderers)
            {
                fadeOutCaptionSequence.Join(spriteRenderer.DOFade(0, duration));
            }
            // Particles are faded outside the sequence. Each system gets its own tween that moves
            // a color from white to black and rewrites the start color of every live particle on
            // each update, so onComplete does not wait for these tweens.
            for (int j = 0; j < view.ParticleSystems.Length; j++)
            {
                // The buffer is sized to the system's maximum particle count so GetParticles can
                // copy every live particle into it.
                var particles = new ParticleSystem.Particle[view.ParticleSystems[j].main.maxParticles];
                var color = Color.white;
                // Copies j so each closure keeps its own system index instead of sharing the loop
                // variable.
                int index = j;
                DOTween.To(() => color, c => color = c, Color.black, duration).OnUpdate(() =>
                    {
                        int numParticlesAlive = view.ParticleSystems[index].GetParticles(particles);
                        for (int i = 0; i < numParticlesAlive; i++)
                        {
                            particles[i].startColor = color;
                        }
                    view.ParticleSystems[index].SetParticles(particles, numParticlesAlive);
                    });
            }
            fadeOutCaptionSequence.OnComplete(() => onComplete());
        }
   }
}
