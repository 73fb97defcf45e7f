/*
 * Keeps the shown amount apart from the stored one so the counter can count over time. A full
 * refresh tweens to the amount the currency state holds, and an added value tweens on from what is
 * already shown.
 */
using DG.Tweening;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Counts one currency of the player (coins, diamonds or compasses) on its HUD counter.
    /// </summary>
    public class CurrencyHudViewController : HudViewController
    {
        [Inject]
        public CurrencyStateService CurrencyStateService { private get; set; }

        private readonly CurrencyType currencyType;
        private int displayedAmount;
        private Tween amountTween;

        public CurrencyHudViewController(CurrencyType currencyType)
        {
            this.currencyType = currencyType;
        }

        public override void OnRegistered(ResourceHudView hudView, HudGroupType groupType)
        {
            base.OnRegistered(hudView, groupType);
            // A duration of 0 sets the stored amount at once, so the counter is right as soon as
            // it is registered.
            TweenResource(0f);
        }

        public override void Dispose()
        {
            amountTween.Kill();
        }

        protected override void TweenResource(float duration)
        {
            TweenTo(CurrencyStateService.GetUsersAmountOfType(currencyType), duration);
        }

        protected override void TweenResource(int addValue, float duration)
        {
            // Adds to what is shown, not to the state: showing 100 and adding 20 counts to 120.
            TweenTo(displayedAmount + addValue, duration);
        }

        private void TweenTo(int amount, float duration)
        {
            // Killing the running tween first keeps two tweens from writing the same text.
            amountTween.Kill();

            if (duration <= 0f)
            {
                SetAmount(amount);
                return;
            }

            amountTween = DOTween.To(() => displayedAmount, SetAmount, amount, duration);
        }

        private void SetAmount(int amount)
        {
            displayedAmount = amount;
            hudView.AmountText.text = amount.ToString();
        }
    }
}
