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
        public bool IsCompleted { get; private set; }

        public void Complete()
        {
            IsCompleted = true;
        }

        public void Reset()
        {
            IsCompleted = false;
        }

        public IEnumerator Await()
        {
            while (!IsCompleted)
            {
                yield return null;
            }
        }
    }

    public class WaitForCompletion<T>
    {
        public bool IsCompleted { get; private set; }

        public T Result { get; private set; }

        public void Complete(T result)
        {
            Result = result;
            IsCompleted = true;
        }

        public void Reset()
        {
            IsCompleted = false;
            Result = default(T);
        }

        public IEnumerator<T> Await()
        {
            return Coroutines.ContinueWith(AwaitCompletion(), () => Result);
        }

        private IEnumerator AwaitCompletion()
        {
            while (!IsCompleted)
            {
                yield return null;
            }
        }
    }
}
