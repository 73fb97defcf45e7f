/*
 * Scores one hidden-object round. It tracks elapsed time minus pauses, missed touches and hints
 * used, and adds per-item points scaled by the bonus bar multiplier. The call order is Init, then
 * Start, Pause and Resume during play, then Finish. The time bonus reads the finish time, so
 * totals are meaningful only after Finish. The total score combines base, time, hint and accuracy
 * bonuses, and dividing it by 10000 gives coins, with an optional perfect bonus added from the
 * session's flags.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine.SceneManagement;

namespace Alsanor.Adv5.HiddenObject
{
    public class SceneScoring
    {
        /// <summary>
        /// More than this many missed touches inside the time window opens the waiting screen.
        /// </summary>
        private const int MaxMissedTouches = 6;
        private const float MaxDeltaFirstMissedTapInSeconds = 5f;

        private int totalTouchesMissed;
        private DateTime startTime;
        private DateTime finishTime;
        private DateTime lastPauseStartTime;
        private int totalPauseTime;
        private Queue<double> missedTouchTimeStamps = new Queue<double>();
        private SceneScoringConfig config;

        public SceneScoring()
        {
        }

        [Inject]
        public IScheduler Scheduler { private get; set; }

        [Inject]
        public HiddenObjectSession Session { private get; set; }

        [Inject]
        public BonusBarViewController BonusBarViewController { private get; set; }

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public int BaseScore { get; private set; }

        public bool IsActive { get; private set; }

        public int TotalHintsUsed { get; private set; }

        public void Init(SceneScoringConfig config)
        {
            this.config = config;
        }

        public void Start()
        {
            BaseScore = 0;
            totalTouchesMissed = 0;
            TotalHintsUsed = 0;
            totalPauseTime = 0;
            lastPauseStartTime = DateTime.MinValue;
            startTime = Scheduler.UtcNow;
            finishTime = DateTime.MinValue;
            missedTouchTimeStamps.Clear();
            IsActive = true;
        }

        public void Pause()
        {
            // Only the first Pause is recorded, and later calls are ignored until Resume clears
            // the start time.
            if (lastPauseStartTime == DateTime.MinValue)
            {
                lastPauseStartTime = Scheduler.UtcNow;
                IsActive = false;
            }
        }

        public void Resume()
        {
            // Paused time builds up in milliseconds, so the clock and the time bonus both leave it
            // out.
            totalPauseTime += (int)(Scheduler.UtcNow - lastPauseStartTime).TotalMilliseconds;
            lastPauseStartTime = DateTime.MinValue;
            IsActive = true;
        }

        public void Finish()
        {
            finishTime = Scheduler.UtcNow;
            IsActive = false;
        }

        public int GetTimeInMilliseconds()
        {
            // While paused the clock stops at the pause start, so paused time never counts; after
            // Finish it stops at the finish.
            DateTime finalTime = IsActive ? Scheduler.UtcNow : (lastPauseStartTime != DateTime.MinValue ? lastPauseStartTime : finishTime);
            return (int)(finalTime - startTime).TotalMilliseconds - totalPauseTime;
        }

        public int ApplyScore(SceneItem item)
        {
            // Clues always score at index 0, and every other item is cast to the hidden-object
            // type to read its difficulty, which indexes ItemScores.
            int difficulty = item.IsClue() ? 0 : ((HiddenObjectSceneItem) item).Difficulty;
            int scoreValue = config.ItemScores[difficulty];

            // For example, an item score of 100 with a multiplier of 3 adds 300 and returns 300.
            int bonusScore = scoreValue * BonusBarViewController.CurrentMultiplier;
            BaseScore += bonusScore;

            return bonusScore;
        }

        public void MissedTouch()
        {
            totalTouchesMissed++;
            // The new stamp is added before pruning, so the queue is never empty when Peek runs.
            AddMissedTouchTimeStamp();
            TryRemoveOldMissedTouchTimeStamp();

            if (ShouldDisplayWaitingScreen())
            {
                missedTouchTimeStamps.Clear();
                DisplayWaitingScreen();
            }
        }

        private void AddMissedTouchTimeStamp()
        {
            missedTouchTimeStamps.Enqueue(Scheduler.UtcTimeStamp);
        }

        private void TryRemoveOldMissedTouchTimeStamp()
        {
            // At most one stale stamp, the oldest, is dropped per missed touch, so the window
            // shrinks gradually and not all at once.
            if (Scheduler.UtcTimeStamp - missedTouchTimeStamps.Peek() >= MaxDeltaFirstMissedTapInSeconds)
            {
                missedTouchTimeStamps.Dequeue();
            }
        }

        private bool ShouldDisplayWaitingScreen()
        {
            // Seven stamps within the window trigger the screen, and clearing them afterwards
            // restarts the count.
            return missedTouchTimeStamps.Count > MaxMissedTouches;
        }

        private void DisplayWaitingScreen()
        {
            SceneLoader.Load<HiddenObjectWaitingController>(typeof(HiddenObjectWaitingRoot), LoadSceneMode.Additive, false).StartAndCatch();
        }

        public void IncreaseHintsUsed()
        {
            TotalHintsUsed += 1;
        }

        public int GetTotalScore()
        {
            int accuracyBonus = GetAccuracyBonus();
            int hintBonus = GetHintBonus();
            int timeBonus = GetTimeBonus();

            // Each bonus is floored at its own minimum, so the total is never lower than the base
            // score plus those minimums.
            return BaseScore + timeBonus + hintBonus + accuracyBonus;
        }

        public CostConfig BaseCoins()
        {
            int amount = CalculateCoins(GetTotalScore());

            return new CostConfig()
            {
                CurrencyType = CurrencyType.Coins,
                Amount = amount,
            };
        }

        public CostConfig PerfectBonusCoins()
        {
            int amount = Session.EarnsPerfectBonus ? config.PerfectBonus : 0;

            return new CostConfig()
            {
                CurrencyType = CurrencyType.Coins,
                Amount = amount,
            };
        }

        public CostConfig TotalCoins()
        {
            // This gives the same amount as BaseCoins plus PerfectBonusCoins, because it repeats
            // both calculations.
            var baseCoins = CalculateCoins(GetTotalScore());
            var perfectBonusCoins = Session.EarnsPerfectBonus ? config.PerfectBonus : 0;
            var total = baseCoins + perfectBonusCoins;

            return new CostConfig()
            {
                CurrencyType = CurrencyType.Coins,
                Amount = total,
            };
        }

        const int ScoreToCoinsDivisor = 10000;

        public int GetTimeBonus()
        {
            // Each elapsed penalty interval is a penalty.
            int penaltyCount = (int)(((finishTime - startTime).TotalMilliseconds - totalPauseTime) / config.TimeBonus.PenaltyInterval);
            // For example, with a start score of 1000, a penalty of 50 and an interval of 10000
            // ms, 35000 ms of unpaused play gives 3 penalties and a bonus of 850.
            int timeBonus = (config.TimeBonus.StartScore - config.TimeBonus.Penalty * penaltyCount);
            // The result is capped at the start score and floored at the minimum score.
            return Math.Max(Math.Min(timeBonus, config.TimeBonus.StartScore), config.TimeBonus.MinimumScore);
        }

        public int GetHintBonus()
        {
            // Each used hint is a penalty.
            int hintBonus = config.HintBonus.StartScore - config.HintBonus.Penalty * TotalHintsUsed;
            // For example, with a start of 500, a penalty of 100 and 7 hints, the raw value is
            // -200, which the floor raises to the minimum.
            return Math.Max(hintBonus, config.HintBonus.MinimumScore);
        }

        public int GetAccuracyBonus()
        {
            // Each missed touch is a penalty.
            int accuracyBonus = config.AccuracyBonus.StartScore - config.AccuracyBonus.Penalty * totalTouchesMissed;
            // Every missed touch counts here, not just those inside the waiting-screen window.
            return Math.Max(accuracyBonus, config.AccuracyBonus.MinimumScore);
        }

        /// <summary>
        /// Whole seconds since Start, counting paused time too, unlike GetTimeInMilliseconds. It
        /// uses the current time until Finish has run.
        /// </summary>
        public int GetDuration()
        {
            if (finishTime == DateTime.MinValue)
            {
                var timespan = Scheduler.UtcNow - startTime;
                return (int)timespan.TotalSeconds;
            }
            return (int)(finishTime - startTime).TotalSeconds;
        }

        public static int CalculateCoins(int score)
        {
            // Integer division truncates, so a score of 25999 gives 2 coins.
            return score / ScoreToCoinsDivisor;
        }
    }
}
