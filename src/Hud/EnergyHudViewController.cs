/*
 * Tweens a shown energy value towards the state like the other counters. A full refresh goes to
 * the state's current energy, and an added value counts on from what is shown. Init schedules
 * UpdateResource every second, and Dispose ends that schedule along with both tweens.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// The energy counter, as "current/max". Energy refills with time, so the counter follows the
    /// state every second.
    /// </summary>
    public class EnergyHudViewController : HudViewController
    {
        private const float HighlightDuration = 0.6f;
        private static readonly Vector3 HighlightPunch = new Vector3(0.3f, 0.3f, 0f);

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        private int displayedEnergy;
        private Tween energyTween;
        private Tween highlightTween;
        private IDisposable refreshSchedule;

        public override void Init()
        {
            refreshSchedule = Scheduler.ScheduleSecond(GetType().Name, () => UpdateResource(false));
        }

        public override void OnRegistered(ResourceHudView hudView, HudGroupType groupType)
        {
            base.OnRegistered(hudView, groupType);
            // A duration of 0 sets the counter at once on registration.
            TweenResource(0f);
        }

        public override void Dispose()
        {
            // The schedule only exists once Init has run.
            if (refreshSchedule != null)
            {
                refreshSchedule.Dispose();
            }
            energyTween.Kill();
            highlightTween.Kill();
        }

        /// <summary>
        /// Draws the player's eye to the counter with a short pulse of its icon.
        /// </summary>
        public void Highlight()
        {
            // Killing with completion snaps a running pulse to its end, back at the icon's normal
            // scale, so quick repeats never leave the icon enlarged.
            highlightTween.Kill(true);
            highlightTween = IconTransform.DOPunchScale(HighlightPunch, HighlightDuration);
        }

        protected override void TweenResource(float duration)
        {
            // With no view yet, a full refresh does nothing.
            if (hudView != null)
            {
                TweenTo(EnergyStateService.EnergyState.CurrentEnergy, duration);
            }
        }

        protected override void TweenResource(int addValue, float duration)
        {
            TweenTo(displayedEnergy + addValue, duration);
        }

        private void TweenTo(int energy, float duration)
        {
            energyTween.Kill();

            if (duration <= 0f)
            {
                SetEnergy(energy);
                return;
            }

            energyTween = DOTween.To(() => displayedEnergy, SetEnergy, energy, duration);
        }

        private void SetEnergy(int energy)
        {
            displayedEnergy = energy;
            // The maximum is read at each step, so counting from 5 to 7 with a maximum of 20 shows
            // 5/20, 6/20, 7/20.
            hudView.AmountText.text = string.Format("{0}/{1}", energy, EnergyStateService.EnergyState.MaxEnergy);
        }
    }
}
