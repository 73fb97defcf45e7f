/*
 * Runs energy on top of an EnergyState: spending energy per scene, refilling one point per refill
 * interval up to the maximum, raising the maximum through offers, and a timed scene discount that
 * lowers the cost per scene. Init stores the state, registers OnUpdate with the scheduler and
 * catches up refills at once; Dispose releases that registration. Times come from
 * Scheduler.UtcNow. Only UpdateEnergyState opens a write bracket itself, through
 * GameStateService.Save; the other writers need one from their caller.
 */
using NLog;
using System;
using Alsanor.Adv5.Core;
using UnityEngine;
using Alsanor.Adv5.Testing;

namespace Alsanor.Adv5.Services
{
    public class EnergyStateService : IDisposable
    {
        private readonly Log Log = Log.Logger<EnergyStateService>();

        [Inject]
        public ConstantsService ConstantsService { private get; set; }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        public EnergyState EnergyState { get; private set; }

        public DooberResource GetEnergyToPlayScene
        {
            get
            {
                return new DooberResource
                {
                    Type = ResourceType.Energy,
                    Amount = GetEnergyPerScene()
                };
            }
        }

        private IDisposable scheduledAction;

        public EnergyStateService()
        {
        }

        public void Init(EnergyState energyState)
        {
            this.EnergyState = energyState;

            // The returned handle is kept so that Dispose can stop the per-second updates.
            scheduledAction = Scheduler.ScheduleSecond(GetType().ToString(), OnUpdate);

            // Applies refills already due since NextRefillTime right away instead of waiting for
            // the first tick.
            UpdateEnergyState();
        }

        public void Dispose()
        {
            if (scheduledAction != null)
            {
                scheduledAction.Dispose();
            }
        }

        public bool IsFullEnergy()
        {
            return EnergyState.CurrentEnergy >= EnergyState.MaxEnergy;
        }

        public bool HasEnoughEnergyToPlayScene()
        {
            // In scene test mode play is always allowed, and ConsumeEnergyForScene spends nothing.
            if (SceneTestingUtil.IsTestModeEnabled()) return true;
            return EnergyState.CurrentEnergy >= GetEnergyPerScene();
        }

        public void ConsumeEnergyForScene()
        {
            if (SceneTestingUtil.IsTestModeEnabled()) return;

            // A refill timer starts only when energy drops from full; below full the pending
            // NextRefillTime is kept, so a running countdown is not reset.
            bool wasFullEnergy = IsFullEnergy();

            EnergyState.CurrentEnergy -= GetEnergyPerScene();
            EnergyState.CurrentEnergy = Math.Max(EnergyState.CurrentEnergy, 0);

            if (wasFullEnergy && !IsFullEnergy())
            {
                ScheduleNextRefillTime(ConstantsService.EnergyConstantsConfig.RefillInterval);
            }
        }

        public float GetEnergyInPercent()
        {
            return GetEnergyInPercent(EnergyState.CurrentEnergy);
        }

        public float GetEnergyInPercent(int value)
        {
            return ((float) value) / EnergyState.MaxEnergy;
        }

        public void AddEnergy(int amount)
        {
            // Not capped at MaxEnergy, so energy can exceed the maximum; IsFullEnergy then stays
            // true and no refills run.
            EnergyState.CurrentEnergy += amount;
        }

        public bool HasPurchasedExtension(string id)
        {
            return EnergyState.Extensions.Contains(id);
        }

        public void ExtendEnergy(EnergyOfferConfig config)
        {
            // Each offer id raises the maximum only once; its id is recorded so a repeat is only
            // logged.
            if (!HasPurchasedExtension(config.Id))
            {
                EnergyState.MaxEnergy += config.ExtendByAmount;
                EnergyState.Extensions.Add(config.Id);
            }
            else
            {
                Log.Warn("Already extended energy with energy offer: {0}", config.Id);
            }
        }

        public TimeSpan GetRefillTimeLeft()
        {
            return !IsFullEnergy() ? EnergyState.NextRefillTime - Scheduler.UtcNow : TimeSpan.Zero;
        }

        public TimeSpan GetCompleteRefillTimeLeft()
        {
            // Example: max 10, current 7, interval 300 s and the next refill in 120 s give 120 +
            // (10 - 7 - 1) * 300 = 720 s, the first point coming from the running timer.
            return !IsFullEnergy()
                ? EnergyState.NextRefillTime - Scheduler.UtcNow + TimeSpan.FromSeconds((EnergyState.MaxEnergy - EnergyState.CurrentEnergy - 1) * ConstantsService.EnergyConstantsConfig.RefillInterval)
                : TimeSpan.Zero;
        }

        public void SetScenesDiscounted()
        {
            if (!AreScenesDiscounted())
            {
                // The per-day count wraps: once it has reached MaxEnergyDiscountsPerDay it
                // restarts at 0, and this discount then counts as 1.
                if (EnergyState.DiscountAmount >= ConstantsService.EnergyConstantsConfig.MaxEnergyDiscountsPerDay)
                {
                    EnergyState.DiscountAmount = 0;
                }
                ++EnergyState.DiscountAmount;

                // SceneDiscount holds the discount's end time, not its start.
                EnergyState.SceneDiscount = Scheduler.UtcNow.AddMinutes(ConstantsService.EnergyConstantsConfig.SceneEnergyDiscountDuration);
            }
        }

        public bool IsDiscountAvailable()
        {
            // Available when a full day has passed since the last discount ended, or when fewer
            // discounts than the daily limit have been granted.
            return (Scheduler.UtcNow - EnergyState.SceneDiscount).TotalDays >= 1 ||
                EnergyState.DiscountAmount < ConstantsService.EnergyConstantsConfig.MaxEnergyDiscountsPerDay;
        }

        public void SetScenesDiscountHidden()
        {
            EnergyState.SceneDiscountHidden = Scheduler.UtcNow.AddMinutes(ConstantsService.EnergyConstantsConfig.SceneEnergyDiscountHiddenDuration);
        }

        public TimeSpan GetRemainingDiscountTime()
        {
            return AreScenesDiscounted() ? EnergyState.SceneDiscount - Scheduler.UtcNow : TimeSpan.Zero;
        }

        public float GetRemainingDiscountTimeNormalized()
        {
            return (float) (GetRemainingDiscountTime().TotalMinutes / ConstantsService.EnergyConstantsConfig.SceneEnergyDiscountDuration);
        }

        public bool AreScenesDiscounted()
        {
            return Scheduler.UtcNow < EnergyState.SceneDiscount;
        }

        public bool IsDiscountHidden()
        {
            return Scheduler.UtcNow < EnergyState.SceneDiscountHidden;
        }

        public int GetEnergyPerScene()
        {
            return AreScenesDiscounted() ? ConstantsService.EnergyConstantsConfig.DiscountedEnergyPerScene : ConstantsService.EnergyConstantsConfig.EnergyPerScene;
        }

        private void OnUpdate()
        {
            UpdateEnergyState();
        }

        private void UpdateEnergyState()
        {
            if (!IsFullEnergy())
            {
                // Seconds since the refill fell due; a negative value means the next point is not
                // yet due.
                float totalSeconds = (float) (Scheduler.UtcNow - EnergyState.NextRefillTime).TotalSeconds;
                if (totalSeconds >= 0)
                {
                    int refillInterval = ConstantsService.EnergyConstantsConfig.RefillInterval;
                    // Example: interval 300 s and 700 s past due give 1 + floor(700 / 300) = 3
                    // points, capped by the gap to the maximum, and passedTime 100, so the next
                    // refill is set 200 s from now and the leftover time is kept.
                    float passedTime = totalSeconds % refillInterval;
                    int maxEnergyDiff = Mathf.Max(0, EnergyState.MaxEnergy - EnergyState.CurrentEnergy);
                    int amount = Mathf.Min(maxEnergyDiff, 1 + Mathf.FloorToInt(totalSeconds / refillInterval));

                    // Save persists each refill and opens the write bracket that the setters
                    // require.
                    GameStateService.Save(() =>
                    {
                        EnergyState.CurrentEnergy += amount;

                        ScheduleNextRefillTime(refillInterval - passedTime);
                    });
                }
            }
        }

        private void ScheduleNextRefillTime(float totalSeconds)
        {
            EnergyState.NextRefillTime = Scheduler.UtcNow.AddSeconds(totalSeconds);
        }
    }
}
