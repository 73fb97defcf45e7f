/*
 * The extension helpers answer time and membership questions about one SeasonalConfig, using a UTC
 * "now" that the caller passes in. Init reads the list of seasons from JSON and fills in missing
 * defaults. It builds a lookup of collection items for each season and indexes the seasons by Id.
 * Init must run before any query, because the dictionary is null until then. The next-season
 * queries sort seasons by end time and take the first one that matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Newtonsoft.Json;
using Alsanor.Foundation.Json;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public static class SeasonalConfigExtensions
    {
        /// <summary>
        /// The start time is inclusive: a season counts as started at exactly StartTime.
        /// </summary>
        public static bool HasStarted(this SeasonalConfig config, DateTime utcNow)
        {
            return utcNow >= config.StartTime;
        }

        /// <summary>
        /// Turns negative once the season has started.
        /// </summary>
        public static TimeSpan GetTimeTillStart(this SeasonalConfig config, DateTime utcNow)
        {
            return config.StartTime - utcNow;
        }

        public static TimeSpan GetTimeTillEnd(this SeasonalConfig config, DateTime utcNow)
        {
            return config.EndTime - utcNow;
        }

        public static bool ContainsItem(this SeasonalConfig config, string isoItemId)
        {
            return config.CollectionItemDictionary.ContainsKey(isoItemId);
        }

        public static bool IsReward(this SeasonalConfig config, string isoItemId)
        {
            return isoItemId == config.Reward.Id;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id, so check ContainsItem first.
        /// </summary>
        public static SeasonalConfig.CollectionItemConfig GetCollectionItem(this SeasonalConfig config, string isoItemId)
        {
            return config.CollectionItemDictionary[isoItemId];
        }

        public static string GetAssetBundleName(this SeasonalConfig config)
        {
            return string.Format(AssetBundleConstants.SeasonalBundlePathFormat, config.Id);
        }
    }

    public class SeasonalConfigService
    {
        private readonly Log Log = Log.Logger<SeasonalStateService>();

        /// <summary>
        /// When true, GetNextConfig reports no season, but GetNextStartTime and GetNextEndTime are
        /// not affected.
        /// </summary>
        public bool IgnoreActiveSeason { get; set; }
        private Dictionary<string, SeasonalConfig> configs;
        public virtual IEnumerable<SeasonalConfig> Configs { get { return configs.Values; } }

        public SeasonalConfigService()
        {
        }

        public void Init(JSONNode json)
        {
            var list = JsonConvert.DeserializeObject<List<SeasonalConfig>>(json.ToString());
            configs = new Dictionary<string, SeasonalConfig>();
            foreach (var i in list)
            {
                // If not set use 100% of items to unlock reward
                if (i.CurrencyNeeded == 0)
                {
                    i.CurrencyNeeded = i.CollectionItems.Length;
                }

                // Add throws ArgumentException if two items share an IsoItemId, and configs.Add
                // below throws in the same way for a repeated season Id.
                i.CollectionItemDictionary = new Dictionary<string, SeasonalConfig.CollectionItemConfig>();
                foreach (var item in i.CollectionItems)
                {
                    i.CollectionItemDictionary.Add(item.IsoItemId, item);
                }

                configs.Add(i.Id, i);
            }
        }

        public virtual SeasonalConfig GetConfig(string seasonalId)
        {
            // A null or empty id returns null without a warning. An unknown id logs a warning and
            // also returns null.
            if (!string.IsNullOrEmpty(seasonalId))
            {
                if (configs.ContainsKey(seasonalId))
                {
                    return configs[seasonalId];
                }
                else
                {
                    Log.Warn("No seasonal config found with id '{0}'.", seasonalId);
                }
            }
            return null;
        }

        public OptionalResult<SeasonalConfig> GetNextConfig(DateTime utcNow)
        {
            if(IgnoreActiveSeason)
            {
                return OptionalResult.None;
            }

            // Picks the season that ends soonest and has not ended yet, whether it is running or
            // upcoming. If A has ended, B ends in 2 days and C ends in 10 days, the result is B,
            // even if C started earlier.
            var config = configs.Values
                .OrderBy(config_ => config_.EndTime)
                .FirstOrDefault(config_ => utcNow < config_.EndTime);

            return config == null ? OptionalResult.None : OptionalResult.Some(config);
        }

        public bool GetNextStartTime(DateTime utcNow, out DateTime startTime)
        {
            // Filters on StartTime but sorts on EndTime, so it returns the not-yet-started season
            // that ends first. That may not be the one that starts first. When nothing matches,
            // the out value is utcNow and the result is false.
            var config = configs.Values
                .OrderBy(config_ => config_.EndTime)
                .FirstOrDefault(config_ => utcNow < config_.StartTime);

            if (config != null)
            {
                startTime = config.StartTime;
            }
            else
            {
                startTime = utcNow;
            }

            return config != null;
        }

        public bool GetNextEndTime(DateTime utcNow, out DateTime endTime)
        {
            // Selects the same season as GetNextConfig, but does not check IgnoreActiveSeason.
            var config = configs.Values
                .OrderBy(config_ => config_.EndTime)
                .FirstOrDefault(config_ => utcNow < config_.EndTime);

            if (config != null)
            {
                endTime = config.EndTime;
            }
            else
            {
                endTime = utcNow;
            }

            return config != null;
        }
    }
}
