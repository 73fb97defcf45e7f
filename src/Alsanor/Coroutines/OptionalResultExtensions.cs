/*
 * Wraps generic and non-generic enumerators through OptionalResult.Some, so that they can be
 * passed where an OptionalResult is expected.
 */
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    public static class OptionalResultExtensions
    {
        public static OptionalResult<IEnumerator<T>> ToOption<T>(this IEnumerator<T> enumerator)
        {
            return OptionalResult.Some(enumerator);
        }

        public static OptionalResult<IEnumerator> ToOption(this IEnumerator enumerator)
        {
            return OptionalResult.Some(enumerator);
        }
    }
}
