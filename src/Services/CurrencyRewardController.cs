/*
 * Turns a currency reward into game currency. Type is read from the reward's config, and Claim
 * credits Amount of that currency through CurrencyStateService. The sprite key and both text keys
 * are built from the currency's AsString name, so one class serves every currency.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Coins, diamonds or compasses; the reward's id names the currency.
    /// </summary>
    public class CurrencyRewardController : RewardController
    {
        private readonly SpriteLibraryController spriteLibrary;

        /// <summary>
        /// Injected properties are set only after the constructor has run, so the constructor
        /// cannot use them; only spriteLibrary is there from the start.
        /// </summary>
        [Inject]
        public CurrencyStateService CurrencyStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public CurrencyRewardController(RewardConfig config, SpriteLibraryController spriteLibrary) : base(config)
        {
            this.spriteLibrary = spriteLibrary;
        }

        public CurrencyType Type
        {
            // This is not stored; it is read from the config on every access.
            get { return Config.GetCurrencyType(); }
        }

        public override void Claim()
        {
            // Claiming adds currency, and CostConfig only carries the currency and the amount to
            // add.
            CurrencyStateService.AddCurrency(new CostConfig
            {
                CurrencyType = Type,
                Amount = Amount
            });
        }

        public override IEnumerator<Sprite> GetSprite(DownloadMonitor monitor = null)
        {
            // The sprite key is "reward_" followed by the currency name, so each currency needs
            // its own sprite in the library.
            return Coroutines.Coroutines.Yield(spriteLibrary.GetSprite("reward_" + Type.AsString()));
        }

        public override string GetTitleText()
        {
            // The key has the form "reward.<currency>.title", and Amount is passed under the
            // parameter name "amount".
            return LocalisationService.GetText(string.Format("reward.{0}.title", Type.AsString()), "amount", Amount);
        }

        public override string GetSubtitleText()
        {
            // This uses the same key pattern as the title, with "subtitle" in place of "title".
            return LocalisationService.GetText(string.Format("reward.{0}.subtitle", Type.AsString()), "amount", Amount);
        }
    }
}
