/*
 * Grants energy. Amount is computed again on every read, so Claim, the title and the subtitle each
 * use the player's current maximum energy at the moment they run.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// An energy refill: the reward's id names an energy offer, whose refill is a share of the
    /// player's maximum energy, so with 30 max energy a refill of 1 gives 30.
    /// </summary>
    public class EnergyRewardController : RewardController
    {
        private readonly SpriteLibraryController spriteLibrary;

        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public EnergyOfferConfigService EnergyOfferConfigService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public EnergyRewardController(RewardConfig config, SpriteLibraryController spriteLibrary) : base(config)
        {
            this.spriteLibrary = spriteLibrary;
        }

        public override int Amount
        {
            // This value is not cached. With a maximum of 30 and a refill of 2 it is 60, and if
            // the maximum changes between showing the title and claiming, the claimed amount
            // follows the new maximum.
            get { return EnergyStateService.EnergyState.MaxEnergy * EnergyOfferConfigService.GetConfig(Id).Refill; }
        }

        public override void Claim()
        {
            // This recomputes Amount instead of using the value shown earlier.
            EnergyStateService.AddEnergy(Amount);
        }

        public override IEnumerator<Sprite> GetSprite(DownloadMonitor monitor = null)
        {
            // Every energy reward uses one fixed sprite key, unlike currency rewards, whose key
            // depends on the currency.
            return Coroutines.Coroutines.Yield(spriteLibrary.GetSprite("reward_energy"));
        }

        public override string GetTitleText()
        {
            // Same key pattern as the currency rewards, with "energy" fixed in place of a currency
            // name.
            return LocalisationService.GetText("reward.energy.title", "amount", Amount);
        }

        public override string GetSubtitleText()
        {
            return LocalisationService.GetText("reward.energy.subtitle", "amount", Amount);
        }
    }
}
