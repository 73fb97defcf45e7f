/*
 * Completion flags that a waiting coroutine polls once per step until another side completes them;
 * the generic form also carries a result, which its Await ends with.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// A completion that one side awaits and the other side completes; Reset makes it awaitable
    /// again.
    /// </summary>
    public class WaitForCompletion
    {
        public bool IsComplete { get; private set; }

        public void Complete()
        {
            IsComplete = true;
        }

        public void Reset()
        {
            IsComplete = false;
        }

        public IEnumerator Await()
        {
            // The flag is checked before the first yield, so a wait that is already complete ends
            // without yielding.
            while (!IsComplete)
            {
                yield return null;
            }
        }
    }

    public class WaitForCompletion<T>
    {
        public bool IsComplete { get; private set; }

        public T Result { get; private set; }

        public void Complete(T result)
        {
            Result = result;
            IsComplete = true;
        }

        public void Reset()
        {
            IsComplete = false;
            Result = default(T);
        }

        public IEnumerator<T> Await()
        {
            // The result is read only after the wait ends, so a Complete that comes after Await
            // was called still supplies its value.
            return Coroutines.ContinueWith(AwaitCompletion(), () => Result);
        }

        private IEnumerator AwaitCompletion()
        {
            while (!IsComplete)
            {
                yield return null;
            }
        }
    }
}
