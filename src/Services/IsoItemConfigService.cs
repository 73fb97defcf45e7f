using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// All iso items by id. The list is read from the "iso_items" config by
    /// InitConfigServicesCommand, which also drops the unfinished ones outside CI.
    /// </summary>
    public class IsoItemConfigService
    {
        private Dictionary<string, IsoItemConfig> configs = new Dictionary<string, IsoItemConfig>();

        public void Init(List<IsoItemConfig> isoItemConfigs)
        {
            configs = isoItemConfigs.ToDictionary(config => config.Id, config => config);
        }

        public OptionalResult<IsoItemConfig> GetConfig(string id)
        {
            IsoItemConfig config;
            if (id != null && configs.TryGetValue(id, out config))
            {
                return OptionalResult.Some(config);
            }
            return OptionalResult.None;
        }

        public List<IsoItemConfig> GetConfigsByCategory(IsoItemCategory category)
        {
            return configs.Values.Where(config => config.Category == category).ToList();
        }

        /// <summary>
        /// The items the season collects, in the order of its collection list; ids without a
        /// config are left out.
        /// </summary>
        public List<IsoItemConfig> GetConfigsBySeasonal(SeasonalConfig seasonalConfig)
        {
            return seasonalConfig.CollectionItems
                .Select(item => GetConfig(item.IsoItemId))
                .Where(config => config.HasValue)
                .Select(config => config.Value)
                .ToList();
        }

        /// <summary>
        /// The shop's buildings and decorations that unlock above previousStars up to and
        /// including stars: the ones a round that raised the stars from one to the other unlocked.
        /// </summary>
        public IEnumerable<IsoItemConfig> GetShopConfigsInRange(int previousStars, int stars)
        {
            return configs.Values.Where(config =>
                (config.Category == IsoItemCategory.Building || config.Category == IsoItemCategory.Decoration)
                && previousStars < config.Unlock.Stars
                && config.Unlock.Stars <= stars);
        }
    }
}
