/*
 * Exposes a shared Dictionary through IDictionary. Every member that changes contents first runs
 * the write-mode assert, and lookups, counts and enumeration delegate directly. Changes made
 * through the original Dictionary reference pass no assert, because the wrapper holds the same
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Wraps a dictionary so every mutation must happen inside a write transaction; reads pass
	/// straight through without any check.
	/// </summary>
	public class GameStateDictionary<TKey, TValue> : IDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> dictionary;

		public GameStateDictionary(Dictionary<TKey, TValue> dictionary)
		{
			// Wrapped, not copied, like GameStateList.
			this.dictionary = dictionary;
		}

		#region IEnumerable[KeyValuePair[TKey, TValue]]
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			return dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return dictionary.GetEnumerator();
		}
		#endregion

		#region ICollection[KeyValuePair[TKey, TValue]]
		/// <summary>
		/// Dictionary implements this Add only explicitly, hence the cast; like Add(key, value), it
		/// throws on an existing key.
		/// </summary>
		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Assert.InWriteMode();
			((ICollection<KeyValuePair<TKey, TValue>>) dictionary).Add(item);
		}

		public void Clear()
		{
			Assert.InWriteMode();
			dictionary.Clear();
		}

		/// <summary>
		/// This matches only when both the key and the value are equal, using the default comparer
		/// for the value.
		/// </summary>
		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			return ((ICollection<KeyValuePair<TKey, TValue>>) dictionary).Contains(item);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>) dictionary).CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// This removes the entry only if its value matches too; otherwise it returns false.
		/// </summary>
		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			Assert.InWriteMode();
			return ((ICollection<KeyValuePair<TKey, TValue>>) dictionary).Remove(item);
		}

		public int Count
		{
			get { return dictionary.Count; }
		}

		public bool IsReadOnly
		{
			// This is false even outside a write transaction, since writes are stopped by the
			// assert and not by this flag.
			get { return false; }
		}
		#endregion

		#region IDictionary[TKey, TValue]
		public void Add(TKey key, TValue value)
		{
			Assert.InWriteMode();
			// Throws on an existing key, whereas the indexer setter overwrites it.
			dictionary.Add(key, value);
		}

		public bool ContainsKey(TKey key)
		{
			return dictionary.ContainsKey(key);
		}

		public bool Remove(TKey key)
		{
			// The assert runs first, so write mode is required even when the key is absent and
			// false is returned.
			Assert.InWriteMode();
			return dictionary.Remove(key);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return dictionary.TryGetValue(key, out value);
		}

		/// <summary>
		/// Reading by key needs no transaction, but assigning through the setter does.
		/// </summary>
		public TValue this[TKey key]
		{
			// A missing key throws KeyNotFoundException; TryGetValue avoids that.
			get { return dictionary[key]; }
			set
			{
				Assert.InWriteMode();
				dictionary[key] = value;
			}
		}

		public ICollection<TKey> Keys
		{
			// These are the dictionary's live views: they reflect later changes and throw if
			// modified directly.
			get { return dictionary.Keys; }
		}

		public ICollection<TValue> Values
		{
			get { return dictionary.Values; }
		}
		#endregion
	}
}
