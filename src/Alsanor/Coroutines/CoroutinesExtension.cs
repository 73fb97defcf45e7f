/*
 * Exposes the builders and starters of Coroutines as extension methods, so a chain reads left to
 * right; most members forward unchanged to the static class. It also adds three things of its own:
 * starting with logging instead of rethrowing, awaiting a list of futures one after another, and a
 * cancel that accepts null.
 */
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
            // A plain enumerator is wrapped so it has an object result. With Debug.LogException as
            // the error handler, Future.MoveNext stores the exception as Error, marks the future
            // done and logs it instead of rethrowing, so the runner's coroutine ends quietly and a
            // later Await on the future rethrows it.
            return Coroutines.Start(enumerator as IEnumerator<object> ?? new SequenceOperation<object>(enumerator, null), Debug.LogException);
        }

        public static Future<T> StartAndCatch<T>(this IEnumerator<T> enumerator)
        {
            return Coroutines.Start<T>(enumerator, Debug.LogException);
        }

        /// <summary>
        /// Waits until every future has ended; rethrows the first exception one ended with.
        /// </summary>
        public static IEnumerator Await(this List<Future<object>> futures)
        {
            // Each future's AwaitCompletion is chained after the one before it, so they are
            // awaited in list order; an empty list gives the empty enumerator, which ends at once.
            // With futures A, B and C where B failed, the chain rethrows B's exception once A is
            // done and never awaits C, though C keeps running on its own coroutine.
            return futures.Select(future => future.AwaitCompletion()).Aggregate(Coroutines.Empty(),
                (chain, next) => chain.ContinueWith(() => next));
        }

        /// <summary>
        /// Cancels a future that is still running; null is ignored.
        /// </summary>
        public static void SafeDispose(this Future future)
        {
            // Skipping null lets a field that never held a future be disposed without a check;
            // what cancelling does is up to the future's own Cancel.
            if (future != null)
            {
                future.Cancel();
            }
        }

        /// <summary>
        /// As an extension on any T, this gives every value a Yield(); the enumerator ends with
        /// that value.
        /// </summary>
        public static IEnumerator<T> Yield<T>(this T value)
        {
            return Coroutines.Yield<T>(value);
        }

        /// <summary>
        /// No error handler is passed here, so an exception sets Error and is then rethrown out of
        /// the future's MoveNext into the runner's coroutine.
        /// </summary>
        public static Future<object> Start(this IEnumerator enumerator)
        {
            return Coroutines.Start(enumerator);
        }

        public static Future<T> Start<T>(this IEnumerator<T> enumerator)
        {
            return Coroutines.Start<T>(enumerator);
        }

        public static IEnumerator<T> StartAndAwait<T>(this IEnumerator<T> enumerator)
        {
            return Coroutines.StartAndAwait<T>(enumerator);
        }

        public static IEnumerator StartAllAndAwait<T>(this IEnumerable<T> items, Func<T, IEnumerator> start)
        {
            return Coroutines.StartAllAndAwait<T>(items, start);
        }

        public static IEnumerator ContinueWith(this IEnumerator first, Func<IEnumerator> next)
        {
            return Coroutines.ContinueWith(first, next);
        }

        public static IEnumerator<U> ContinueWith<U>(this IEnumerator first, Func<IEnumerator<U>> next)
        {
            return Coroutines.ContinueWith<U>(first, next);
        }

        public static IEnumerator<U> ContinueWith<U>(this IEnumerator first, Func<U> next)
        {
            return Coroutines.ContinueWith<U>(first, next);
        }

        public static IEnumerator ContinueWith(this IEnumerator first, Action next)
        {
            return Coroutines.ContinueWith(first, next);
        }

        public static IEnumerator ContinueWith<T>(this IEnumerator<T> first, Func<T, IEnumerator> next)
        {
            return Coroutines.ContinueWith<T>(first, next);
        }

        public static IEnumerator<U> ContinueWith<T, U>(this IEnumerator<T> first, Func<T, IEnumerator<U>> next)
        {
            return Coroutines.ContinueWith<T, U>(first, next);
        }

        public static IEnumerator<U> ContinueWith<T, U>(this IEnumerator<T> first, Func<T, U> next)
        {
            return Coroutines.ContinueWith<T, U>(first, next);
        }

        /// <summary>
        /// The return type is the plain IEnumerator, even though Coroutines routes this through
        /// ThenRun, so links chained after it see no typed result.
        /// </summary>
        public static IEnumerator ContinueWith<T>(this IEnumerator<T> first, Action<T> next)
        {
            return Coroutines.ContinueWith<T>(first, next);
        }

        public static IEnumerator OnComplete(this IEnumerator enumerator, Action action)
        {
            return Coroutines.OnComplete(enumerator, action);
        }

        /// <summary>
        /// Unlike Coroutines.OnComplete of T, which returns a plain IEnumerator, this calls ThenRun
        /// directly so the typed result passes through for further chaining.
        /// </summary>
        public static IEnumerator<T> OnComplete<T>(this IEnumerator<T> enumerator, Action<T> action)
        {
            return Coroutines.ThenRun<T>(enumerator, action);
        }

        public static IEnumerator Catch(this IEnumerator enumerator, Action<Exception> handler)
        {
            return Coroutines.Catch(enumerator, handler);
        }

        public static IEnumerator<T> Catch<T>(this IEnumerator<T> enumerator, Action<Exception> handler)
        {
            return Coroutines.Catch<T>(enumerator, handler);
        }

        public static IEnumerator<T> Catch<T>(this IEnumerator<T> enumerator, Func<Exception, IEnumerator<T>> handler)
        {
            return Coroutines.Catch<T>(enumerator, handler);
        }

        public static IEnumerator CatchAndThrow(this IEnumerator enumerator, Action<Exception> handler)
        {
            return Coroutines.CatchAndThrow(enumerator, handler);
        }
    }
}
