/*
 * Fills a welcome offer card from a reward, choosing which texts serve as title and description
 * according to the reward type, and then hands both to the base card controller. Its services are
 * injected as properties. The instance therefore has to come from the injection factory before
 * Init runs, as the store controller does.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    public class WelcomeOfferCardController : OfferCardController
    {
        #region Constructors

        public WelcomeOfferCardController(WelcomeOfferCardView view) : base(view)
        {
        }

        #endregion

        #region Injected properties

        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public IsoItemConfigService IsoItemConfigService { private get; set; }

        #endregion

        public void Init(RewardController reward)
        {
            Init(GetTitle(reward), GetDescription(reward), reward);
        }

        #region Private methods

        private string GetTitle(RewardController reward)
        {
            // Iso rewards use their subtitle as the card title, and all other rewards use their
            // title text.
            return IsRewardIso(reward) ? reward.GetSubtitleText() : reward.GetTitleText();
        }

        private string GetDescription(RewardController reward)
        {
            // The cases are checked in order: iso rewards show a flower amount, diamond currency
            // rewards show their amount, and anything else falls back to the subtitle. For
            // example, a diamonds reward with Amount 50 gets the diamonds template filled with
            // amount 50.
            if (IsRewardIso(reward))
            {
                return GetFlowersAmountText(reward);
            }

            if (IsRewardDiamonds(reward))
            {
                return GetDiamondAmountText(reward);
            }

            return reward.GetSubtitleText();
        }

        private string GetFlowersAmountText(RewardController reward)
        {
            var isoConfig = IsoItemConfigService.GetConfig(reward.Id);
            // A missing iso config gives an amount of 0 instead of failing.
            int amount = !isoConfig.HasValue ? 0 : isoConfig.Value.LevelConfigs[1].Flowers;

            return LocalisationService.GetText(
                "popup.welcome_offer.store.flowers.amount",
                "icon_flowers", TextMeshProConstants.Flowers.ToFormattedString(),
                "amount", amount
            );
        }

        private string GetDiamondAmountText(RewardController reward)
        {
            return LocalisationService.GetText(
                "popup.welcome_offer.store.diamonds.amount",
                "icon_diamonds", TextMeshProConstants.Diamonds.ToFormattedString(),
                "amount", reward.Amount
            );
        }

        private bool IsRewardIso(RewardController reward)
        {
            return reward.Config.Type == RewardType.Iso;
        }

        private bool IsRewardDiamonds(RewardController reward)
        {
            return reward.Config.Type == RewardType.Currency && reward.Config.GetCurrencyType() == CurrencyType.Diamonds;
        }

        #endregion
    }
    
    public class WelcomeOfferCardView : OfferCardView
    {
    }
}
