using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Draws entries with chances in proportion to their weights, e.g. weights 1 and 3 give the
    /// second entry three draws in four.
    /// </summary>
    public class WeightedRandom<T>
    {
        private readonly List<KeyValuePair<T, int>> entries;
        private readonly int totalWeight;

        public WeightedRandom(IDictionary<T, int> weights)
        {
            entries = weights.Where(entry => entry.Value > 0).ToList();
            totalWeight = entries.Sum(entry => entry.Value);
        }

        public T Next()
        {
            var roll = UnityEngine.Random.Range(0, totalWeight);
            foreach (var entry in entries)
            {
                if (roll < entry.Value)
                {
                    return entry.Key;
                }

                roll -= entry.Value;
            }

            return default(T);
        }
    }
}
