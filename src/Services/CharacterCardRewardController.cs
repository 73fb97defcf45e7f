/*
 * Grants a reward of character cards to the photobook. Claim asks PhotobookStateService for a
 * photo and raises its card count once per card, up to Amount times. The reward's picture comes
 * from the sprite library given to the constructor, and its texts come from the localisation
 * service.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Character cards for the photobook: each card goes to the photo being collected, or starts
    /// the next one.
    /// </summary>
    public class CharacterCardRewardController : RewardController
    {
        private readonly SpriteLibraryController spriteLibrary;

        [Inject]
        public PhotobookStateService PhotobookStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public CharacterCardRewardController(RewardConfig config, SpriteLibraryController spriteLibrary) : base(config)
        {
            this.spriteLibrary = spriteLibrary;
        }

        /// <summary>
        /// Cards beyond the last photo available are dropped.
        /// </summary>
        public override void Claim()
        {
            for (int i = 0; i < Amount; i++)
            {
                // The photo is picked again for every card, after the card before it has been
                // counted.
                var photo = PhotobookStateService.PickPhotoConfig();
                if (photo == null)
                {
                    return;
                }
                PhotobookStateService.IncreaseCards(photo);
            }
        }

        public override IEnumerator<Sprite> GetSprite(DownloadMonitor monitor = null)
        {
            // The library returns the sprite straight away, so it is wrapped in a one-step
            // coroutine and the monitor goes unused.
            return Coroutines.Coroutines.Yield(spriteLibrary.GetSprite("reward_charactercard"));
        }

        public override string GetTitleText()
        {
            // Amount fills the text's "amount" parameter, so a reward of 3 cards shows 3.
            return LocalisationService.GetText("reward.charactercard.title", "amount", Amount);
        }

        public override string GetSubtitleText()
        {
            return LocalisationService.GetText("reward.charactercard.subtitle", "amount", Amount);
        }
    }
}
