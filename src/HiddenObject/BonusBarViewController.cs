using System;
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The chain bonus: each find fills the bar to the chain config's start value, and the bar
    /// drains by the config's penalty per second down to its minimum. A find while the bar is
    /// still above the minimum raises the score multiplier by one, up to MaxMultiplier; an empty
    /// bar ends the chain, resets the multiplier to 1 and costs the round its perfect streak.
    /// </summary>
    public class BonusBarViewController : IDisposable
    {
        public const int MaxMultiplier = 5;

        private readonly int IncreaseTrigger = Animator.StringToHash("increase");
        private readonly int ResetTrigger = Animator.StringToHash("reset");

        [Inject]
        public HiddenObjectSession Session { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        private BonusBarView view;
        private SceneScoringConfig.ScoreBonusConfig config;
        private float value;
        private bool isPaused;
        private Future<object> drainFuture;

        public int CurrentMultiplier { get; private set; }

        public void Init(BonusBarView view, SceneScoringConfig.ScoreBonusConfig config)
        {
            Dispose();
            this.view = view;
            this.config = config;
            value = config.MinimumScore;
            CurrentMultiplier = 1;
            isPaused = false;
            view.Container.gameObject.SetActive(true);
            view.BonusText.text = LocalisationService.GetText("ho.bonus_bar.title");
            UpdateView();
        }

        /// <summary>
        /// The bar starts draining with the round.
        /// </summary>
        public void Start()
        {
            drainFuture.SafeDispose();
            drainFuture = Drain().StartAndCatch();
        }

        public void IncreaseBonus()
        {
            if (IsChainRunning())
            {
                CurrentMultiplier = Mathf.Min(CurrentMultiplier + 1, MaxMultiplier);
                view.Animator.SetTrigger(IncreaseTrigger);
            }

            value = config.StartScore;
            UpdateView();
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }

        public void HideAndDispose()
        {
            view.Container.gameObject.SetActive(false);
            Dispose();
        }

        public void Dispose()
        {
            drainFuture.SafeDispose();
            drainFuture = null;
        }

        private bool IsChainRunning()
        {
            return value > config.MinimumScore;
        }

        /// <summary>
        /// Ends by itself once the bar's view is gone with its scene.
        /// </summary>
        private IEnumerator Drain()
        {
            while (view != null)
            {
                if (!isPaused && IsChainRunning())
                {
                    value = Mathf.Max(value - config.Penalty * Time.deltaTime, config.MinimumScore);
                    if (!IsChainRunning())
                    {
                        BreakChain();
                    }

                    UpdateView();
                }

                yield return null;
            }
        }

        private void BreakChain()
        {
            CurrentMultiplier = 1;
            Session.PerfectStreak = false;
            view.Animator.SetTrigger(ResetTrigger);
        }

        /// <summary>
        /// The curves map the bar's fill, from 0 to 1, to the border's scale and the particles'
        /// emission.
        /// </summary>
        private void UpdateView()
        {
            var range = config.StartScore - config.MinimumScore;
            var progress = range > 0 ? Mathf.Clamp01((value - config.MinimumScore) / range) : 0f;
            view.ProgressBarMask.fillAmount = progress;
            view.ProgressBorder.localScale = Vector3.one * view.ProgressBorderScaling.Evaluate(progress);
            var emission = view.ProgressParticles.emission;
            emission.rateOverTime = view.ParticleEmission.Evaluate(progress);
            view.MultiplierText.text = "x" + CurrentMultiplier;
            view.MaxMultiplierParticles.SetActive(CurrentMultiplier == MaxMultiplier);
        }
    }
}
