using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Coroutines
{
    public static class CoroutinesExtension
    {
        /// <summary>
        /// Starts the enumerator; an exception it ends with is logged as an exception, which the
        /// game's global error handler receives, and the future ends with it.
        /// </summary>
        public static Future<object> StartAndCatch(this IEnumerator enumerator)
        {
            return Coroutines.Start(enumerator as IEnumerator<object> ?? new SequenceOperation<object>(enumerator, null), Debug.LogException);
        }

        public static Future<T> StartAndCatch<T>(this IEnumerator<T> enumerator)
        {
            return Coroutines.Start(enumerator, Debug.LogException);
        }

        /// <summary>
        /// Waits until every future has ended; rethrows the first exception one ended with.
        /// </summary>
        public static IEnumerator Await(this List<Future<object>> futures)
        {
            return futures.Select(future => future.AwaitCompletion()).Aggregate(Coroutines.Empty(),
                (chain, next) => chain.ContinueWith(() => next));
        }

        /// <summary>
        /// Cancels a future that is still running; null is ignored.
        /// </summary>
        public static void SafeDispose(this Future future)
        {
            if (future != null)
            {
                future.Cancel();
            }
        }
    }
}
