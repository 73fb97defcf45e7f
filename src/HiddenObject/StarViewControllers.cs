using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The star bar of the results screen: fills the stars one after another from the progress
    /// before the round to the progress after it.
    /// </summary>
    public class StarViewControllers
    {
        private readonly int ParticlesTrigger = Animator.StringToHash("particles");

        private List<StarViewController> controllers = new List<StarViewController>();
        private HighscoreView view;

        public void Init(List<StarViewController> controllers, HighscoreView view)
        {
            this.controllers = controllers;
            this.view = view;
        }

        public void InitStarAnimations()
        {
            foreach (var controller in controllers)
            {
                controller.ResetAnimation();
            }
        }

        /// <summary>
        /// The score flies from the tally into the star being filled.
        /// </summary>
        public IEnumerator SpawnParticles()
        {
            var current = controllers.FirstOrDefault(controller => controller.Progress < 1f) ?? controllers.LastOrDefault();
            if (current == null)
            {
                return Coroutines.Coroutines.Empty();
            }

            view.StarBar[controllers.IndexOf(current)].Animator.SetTrigger(ParticlesTrigger);
            return Coroutines.Coroutines.Yield(AwaitConstants.WaitHalfSecond);
        }

        /// <summary>
        /// Stars fill in order; with instant every star takes its progress at once.
        /// </summary>
        public IEnumerator UpdateStarBar(float[] progress, bool instant)
        {
            if (instant)
            {
                InitFinalState(progress, progress);
                return Coroutines.Coroutines.Empty();
            }

            var animation = Coroutines.Coroutines.Empty();
            for (var i = 0; i < controllers.Count && i < progress.Length; i++)
            {
                var controller = controllers[i];
                var starProgress = progress[i];
                animation = animation.ContinueWith(() => controller.AnimateTo(starProgress));
            }

            return animation;
        }

        /// <summary>
        /// Sets every star to its end progress at once.
        /// </summary>
        public void InitFinalState(float[] startProgress, float[] endProgress)
        {
            for (var i = 0; i < controllers.Count && i < endProgress.Length; i++)
            {
                controllers[i].SetFinalProgress(Mathf.Max(startProgress[i], endProgress[i]));
            }
        }
    }
}
