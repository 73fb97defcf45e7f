/*
 * Drives the island play button. The notification badge shows 1 when a new scene exists and 0
 * otherwise. While scenes are energy-discounted, a badge fill tracks the remaining discount time
 * and is updated every second by the scheduler until it reaches zero, at which point the badge
 * hides. A click opens the scene browser from the button's transform.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class PlayButtonViewController : NotificationButtonViewController
    {
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public EnergyStateService EnergyStateService { private get; set; }
        [Inject] public IScheduler Scheduler { private get; set; }

        /// <summary>
        /// Non-null only while the per-second badge update is scheduled.
        /// </summary>
        private IDisposable clockUpdateAction;
        private PlayButtonView view;

        public void Init(PlayButtonView view)
        {
            this.view = view;
            base.Init(view);
            Refresh();
        }

        public void Refresh()
        {
            notificationBadgeController.Display(SceneStateService.HasNewScene() ? 1 : 0);
            TryShowEnergyDiscountBadge();
        }

        private void TryShowEnergyDiscountBadge()
        {
            // Refresh can be called repeatedly. The null check stops a second schedule while one
            // is already running.
            if (clockUpdateAction == null && EnergyStateService.AreScenesDiscounted())
            {
                // One immediate update sets the fill before the badge appears, rather than waiting
                // for the first tick.
                UpdateClockBadge();
                view.EnergyDiscountBadgeContainer.SetActive(true);
                clockUpdateAction = Scheduler.ScheduleSecond(GetType().ToString(), UpdateClockBadge);
            }
        }

        private void UpdateClockBadge()
        {
            // The normalized remaining time fills the badge directly, so a full discount fills the whole badge:
            // 1.0 gives 1.0 and 0.4 gives 0.4.
            var remaining = EnergyStateService.GetRemainingDiscountTimeNormalized();
            view.EnergyDiscountBadgeFill.fillAmount = remaining;

            // At zero the schedule stops and the badge hides. A later Refresh can start it again
            // if scenes are discounted once more.
            if (remaining == 0)
            {
                DisposeUpdateClockAction();
                view.EnergyDiscountBadgeContainer.SetActive(false);
            }
        }

        private void DisposeUpdateClockAction()
        {
            clockUpdateAction.SafeDispose();
            // Reset to null so that TryShowEnergyDiscountBadge can schedule again.
            clockUpdateAction = null;
        }

        protected override void OnButtonClicked()
        {
            InjectionFactory.Create<OpenSceneBrowserFromIslandCommand>(view.ButtonTransform).Execute();
        }

        public override void Dispose()
        {
            DisposeUpdateClockAction();
            base.Dispose();
        }
    }
}
