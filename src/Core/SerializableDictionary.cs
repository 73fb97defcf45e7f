using System;
using System.Collections.Generic;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// A dictionary Unity can serialize: the inspector fills the two lists, pair by pair, and
    /// Dictionary is made from them when first read.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue>
    {
        public List<TKey> Keys = new List<TKey>();
        public List<TValue> Values = new List<TValue>();

        private Dictionary<TKey, TValue> dictionary;

        public Dictionary<TKey, TValue> Dictionary
        {
            get
            {
                if (dictionary == null)
                {
                    dictionary = new Dictionary<TKey, TValue>();
                    for (var i = 0; i < Keys.Count && i < Values.Count; i++)
                    {
                        dictionary[Keys[i]] = Values[i];
                    }
                }

                return dictionary;
            }
        }
    }
}
