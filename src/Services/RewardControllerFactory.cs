using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Makes the controller for a reward config by its type. Init must run first, since the
    /// controllers take their pictures from its sprite libraries.
    /// </summary>
    public class RewardControllerFactory
    {
        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        private SpriteLibraryController rewardsSpriteLibrary;
        private SpriteLibraryController materialsSpriteLibrary;

        public void Init(SpriteLibraryController rewardsSpriteLibrary, SpriteLibraryController materialsSpriteLibrary)
        {
            this.rewardsSpriteLibrary = rewardsSpriteLibrary;
            this.materialsSpriteLibrary = materialsSpriteLibrary;
        }

        /// <summary>
        /// Throws ArgumentException for a type no controller grants, such as Invalid or Next.
        /// </summary>
        public RewardController Create(RewardConfig config)
        {
            switch (config.Type)
            {
                case RewardType.Currency:
                    return InjectionFactory.Create<CurrencyRewardController>(config, rewardsSpriteLibrary);
                case RewardType.Iso:
                    return InjectionFactory.Create<IsoItemRewardController>(config);
                case RewardType.Energyrefill:
                    return InjectionFactory.Create<EnergyRewardController>(config, rewardsSpriteLibrary);
                case RewardType.Charactercard:
                    return InjectionFactory.Create<CharacterCardRewardController>(config, rewardsSpriteLibrary);
                default:
                    throw new ArgumentException(string.Format("No reward controller for reward type {0} (id {1})", config.Type, config.Id));
            }
        }

        /// <summary>
        /// The controllers in the order of the configs.
        /// </summary>
        public RewardController[] Create(IEnumerable<RewardConfig> configs)
        {
            return configs.Select(Create).ToArray();
        }
    }
}
