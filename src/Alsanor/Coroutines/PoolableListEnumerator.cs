/*
 * A reusable IPoolable enumerator over an IList<T>. Init points it at a list and rewinds it, while
 * Release and Dispose only rewind it and keep the list reference.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    public class PoolableListEnumerator<T> : IEnumerator<T>, IPoolable
    {
        private IList<T> _list;
        private int _index;

        public void Init(IList<T> list)
        {
            _list = list;
            _index = -1;
        }

        public bool MoveNext()
        {
            // An index of -1 means the enumerator is before the first item; Init must run first,
            // or _list is null.
            return (++_index) < _list.Count;
        }

        public void Reset()
        {
            _index = -1;
        }

        public object Current
        {
            get { return _list[_index]; }
        }

        public void Dispose()
        {
            Release();
        }

        T IEnumerator<T>.Current
        {
            get
            {
                var result = default(T);
                // This yields default(T) when the item is not a T, for example a null entry in a
                // list of a reference type.
                if (Current is T)
                {
                    result = (T) Current;
                }

                return result;
            }
        }

        public void Release()
        {
            _index = -1;
        }
    }
}
