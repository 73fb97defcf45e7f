using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// One card drawn from a star box: its rarity and the reward it grants.
    /// </summary>
    public class StarBoxCard
    {
        public Rarity Rarity;
        public RewardController RewardController;
    }
}
