using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsanor.Adv5.Core
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> values)
        {
            return values == null || !values.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (var value in values)
            {
                action(value);
            }
        }

        /// <summary>
        /// Like ToDictionary, but a key met again keeps its first value instead of throwing.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDistinctDictionary<T, TKey, TValue>(this IEnumerable<T> values, Func<T, TKey> keySelector, Func<T, TValue> valueSelector)
        {
            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var value in values)
            {
                var key = keySelector(value);
                if (!dictionary.ContainsKey(key))
                {
                    dictionary.Add(key, valueSelector(value));
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Adds the element to the list under the key, making the list when the key is new.
        /// </summary>
        public static void AddElementToList<TKey, TValue>(this Dictionary<TKey, List<TValue>> dictionary, TKey key, TValue element)
        {
            List<TValue> list;
            if (!dictionary.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                dictionary.Add(key, list);
            }

            list.Add(element);
        }

        /// <summary>
        /// An element picked by the seed: the same seed and list give the same element.
        /// </summary>
        public static T GetDeterministicRandom<T>(this IList<T> values, int seed)
        {
            return values[new Random(seed).Next(values.Count)];
        }

        /// <summary>
        /// Shuffles the list in place and returns it; with a seed the order is the same every time.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> values, int? seed = null)
        {
            var random = seed.HasValue ? new Random(seed.Value) : new Random();
            for (var i = values.Count - 1; i > 0; i--)
            {
                var j = random.Next(i + 1);
                var swap = values[i];
                values[i] = values[j];
                values[j] = swap;
            }

            return values;
        }

        /// <summary>
        /// Removes the last element and returns it.
        /// </summary>
        public static T Pop<T>(this List<T> values)
        {
            var last = values[values.Count - 1];
            values.RemoveAt(values.Count - 1);
            return last;
        }
    }
}
