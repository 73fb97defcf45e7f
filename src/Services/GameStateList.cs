/*
 * Wraps a List<T> as an IList<T> whose changing members first call Assert.InWriteMode, while reads
 * pass straight through. The wrapped list is the one given to the constructor, not a copy, so
 * changes made here reach its owner, such as a serialised field.
 */
using System;
using Alsanor.Adv5.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Lambda.Data;

namespace Alsanor.Adv5.Services
{
	public class GameStateList<T>: IList<T> 
	{
		private List<T> list;

        public GameStateList(List<T> list)
        {
            this.list = list;
        }

        #region IEnumerable[T]
        /// <summary>
        /// Changing the list while enumerating it makes the List&lt;T&gt; enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        #endregion

        #region ICollection[T]
        public void Add(T item)
        {
            Assert.InWriteMode();
            list.Add(item);
        }

        public void Clear()
        {
            Assert.InWriteMode();
            list.Clear();
        }

        public bool Contains(T item)
        {
            return list.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public bool Remove(T item)
        {
            Assert.InWriteMode();
            return list.Remove(item);
        }

        public int Count 
        {
            get { return list.Count; }
        }

        public bool IsReadOnly
        {
            get { return list.IsReadonly(); }
        }

        public int IndexOf(T item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            Assert.InWriteMode();
            list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            Assert.InWriteMode();
            list.RemoveAt(index);
        }

        /// <summary>
        /// Not part of IList&lt;T&gt;; forwards to List&lt;T&gt;.RemoveAll and drops the count of
        /// removed items.
        /// </summary>
        public void RemoveAll(Predicate<T> match) {
            Assert.InWriteMode();
            list.RemoveAll(match);
        }

        #endregion

        #region IList[T]
        /// <summary>
        /// Index checks come from List&lt;T&gt;, which throws ArgumentOutOfRangeException for an
        /// index outside 0 to Count - 1.
        /// </summary>
        public T this[int index]
        {
            get { return list[index]; }
            set
            {
                Assert.InWriteMode();
                list[index] = value;
            }
        }

        /// <summary>
        /// ToArray, ToList and FindAll return new collections, so changing those skips
        /// Assert.InWriteMode and leaves this list untouched.
        /// </summary>
        public T[] ToArray()
        {
            return list.ToArray();
        }

        public List<T> ToList()
        {
            return list.ToList();
        }

        public List<T> FindAll(Predicate<T> match)
        {
            return list.FindAll(match);
        }
        #endregion
	}
}
