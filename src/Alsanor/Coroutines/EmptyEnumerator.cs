/*
 * A singleton non-generic enumerator that yields nothing: MoveNext is always false, Current is
 * null and Reset does nothing.
 */
using System.Collections;

namespace Alsanor.Coroutines
{
    public class EmptyEnumerator : IEnumerator
    {
        public static readonly EmptyEnumerator Instance = new EmptyEnumerator();

        private EmptyEnumerator()
        {
        }

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        public object Current
        {
            get { return null; }
        }
    }
}
