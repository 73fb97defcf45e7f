/*
 * Shows the round's coin total, either counted up by a tween or set at once. InitCoins puts the
 * label at zero and hides the perfect bonus. DisplayCoins then tweens from the shown value to
 * SceneScoring's total over one second and yields until the tween completes, while InitFinalCoins
 * jumps straight to the total. Both show the perfect bonus line only when that bonus is above
 * zero.
 */
using System;
using System.Collections;
using DG.Tweening;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Counts the round's coins up from zero to the total, base coins plus perfect bonus.
    /// </summary>
    public class CoinRewardViewController : IDisposable
    {
        private const float CountDuration = 1f;

        [Inject] public SceneScoring SceneScoring { private get; set; }
        [Inject] public LocalisationService LocalisationService { private get; set; }

        private CoinRewardView view;
        /// <summary>
        /// The tween's getter reads this, so a count starts from the last value shown; InitCoins
        /// sets it back to 0.
        /// </summary>
        private int shownCoins;
        private Tween countTween;

        public void Init(CoinRewardView view)
        {
            this.view = view;
        }

        public void Dispose()
        {
            countTween.Kill();
        }

        public void InitCoins()
        {
            countTween.Kill();
            shownCoins = 0;
            view.CoinsText.text = "0";
            view.PerfectBonusContainer.SetActive(false);
        }

        public IEnumerator DisplayCoins()
        {
            ShowPerfectBonus();
            countTween.Kill();
            // After InitCoins and a total of 120, SetCoins gets values rising from 0 that end at
            // 120.
            countTween = DOTween.To(() => shownCoins, SetCoins, SceneScoring.TotalCoins().Amount, CountDuration);
            return Coroutines.Coroutines.Yield(countTween.WaitForCompletion());
        }

        public IEnumerator InitFinalCoins()
        {
            countTween.Kill();
            ShowPerfectBonus();
            SetCoins(SceneScoring.TotalCoins().Amount);
            return Coroutines.Coroutines.Empty();
        }

        private void ShowPerfectBonus()
        {
            var perfectBonus = SceneScoring.PerfectBonusCoins().Amount;
            view.PerfectBonusContainer.SetActive(perfectBonus > 0);
            view.PerfectBonusText.text = LocalisationService.GetText("ho.highscore.perfect_bonus", "amount", perfectBonus);
        }

        private void SetCoins(int coins)
        {
            shownCoins = coins;
            view.CoinsText.text = coins.ToString();
        }
    }
}
