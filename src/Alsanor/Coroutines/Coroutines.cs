using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// Builds and starts operations. CoroutinesExtension gives the builders as extensions, so a
    /// chain reads in order: <c>Coroutines.Empty().ContinueWith(...).Catch(...).Start()</c>.
    /// </summary>
    public static class Coroutines
    {
        public static IEnumerator Empty()
        {
            return EmptyEnumerator.Instance;
        }

        /// <summary>
        /// Ends with the value; a yield instruction as the value is waited for first.
        /// </summary>
        public static IEnumerator<T> Yield<T>(T value)
        {
            return new ValueOperation<T>(value);
        }

        public static Future<object> Start(IEnumerator enumerator)
        {
            return Start(ToTyped<object>(enumerator), null);
        }

        public static Future<T> Start<T>(IEnumerator<T> enumerator)
        {
            return Start(enumerator, null);
        }

        internal static Future<T> Start<T>(IEnumerator<T> enumerator, Action<Exception> errorHandler)
        {
            return new CoroutineFuture<T>(enumerator, errorHandler).Start(CoroutineRunner.Instance);
        }

        public static IEnumerator<T> StartAndAwait<T>(IEnumerator<T> enumerator)
        {
            return Start(enumerator).Await();
        }

        /// <summary>
        /// Starts the enumerator as its own coroutine and waits for it; once the token is
        /// cancelled the coroutine stops and the wait ends.
        /// </summary>
        public static IEnumerator StartAndAwait(IEnumerator enumerator, ICancellationToken cancellationToken)
        {
            return new CoroutineFuture<object>(ToTyped<object>(enumerator), null, cancellationToken)
                .Start(CoroutineRunner.Instance)
                .Await();
        }

        /// <summary>
        /// Starts each enumerator as its own coroutine and waits for all of them.
        /// </summary>
        public static IEnumerator StartAllAndAwait(params IEnumerator[] enumerators)
        {
            return enumerators.Select(enumerator => Start(enumerator)).ToList().Await();
        }

        public static IEnumerator StartAllAndAwait(IEnumerable<IEnumerator> enumerators)
        {
            return StartAllAndAwait(enumerators.ToArray());
        }

        /// <summary>
        /// Starts the enumerator made from each item as its own coroutine and waits for all of them;
        /// the items are read before the first one starts.
        /// </summary>
        public static IEnumerator StartAllAndAwait<T>(IEnumerable<T> items, Func<T, IEnumerator> start)
        {
            return StartAllAndAwait(items.ToList().Select(start).ToArray());
        }

        public static IEnumerator ContinueWith(IEnumerator first, Func<IEnumerator> next)
        {
            return new SequenceOperation<object>(first, _ => next());
        }

        public static IEnumerator<U> ContinueWith<U>(IEnumerator first, Func<IEnumerator<U>> next)
        {
            return new SequenceOperation<U>(first, _ => next());
        }

        public static IEnumerator<U> ContinueWith<U>(IEnumerator first, Func<U> next)
        {
            return new SequenceOperation<U>(first, _ => Yield(next()));
        }

        public static IEnumerator ContinueWith(IEnumerator first, Action next)
        {
            return new SequenceOperation<object>(first, _ =>
            {
                next();
                return null;
            });
        }

        public static IEnumerator ContinueWith<T>(IEnumerator<T> first, Func<T, IEnumerator> next)
        {
            return new SequenceOperation<object>(first, done => next(ResultOf<T>(done)));
        }

        public static IEnumerator<U> ContinueWith<T, U>(IEnumerator<T> first, Func<T, IEnumerator<U>> next)
        {
            return new SequenceOperation<U>(first, done => next(ResultOf<T>(done)));
        }

        public static IEnumerator<U> ContinueWith<T, U>(IEnumerator<T> first, Func<T, U> next)
        {
            return new SequenceOperation<U>(first, done => Yield(next(ResultOf<T>(done))));
        }

        public static IEnumerator ContinueWith<T>(IEnumerator<T> first, Action<T> next)
        {
            return ThenRun(first, next);
        }

        /// <summary>
        /// Runs the action after the enumerator has ended; the result passes through.
        /// </summary>
        public static IEnumerator OnComplete(IEnumerator enumerator, Action action)
        {
            return ContinueWith(enumerator, action);
        }

        public static IEnumerator OnComplete<T>(IEnumerator<T> enumerator, Action<T> action)
        {
            return ThenRun(enumerator, action);
        }

        /// <summary>
        /// Runs the action with the result after the enumerator has ended; the result passes through.
        /// </summary>
        internal static IEnumerator<T> ThenRun<T>(IEnumerator<T> enumerator, Action<T> action)
        {
            return new SequenceOperation<T>(enumerator, done =>
            {
                action(ResultOf<T>(done));
                return null;
            });
        }

        /// <summary>
        /// An exception of the enumerator goes to the handler and ends the operation.
        /// </summary>
        public static IEnumerator Catch(IEnumerator enumerator, Action<Exception> handler)
        {
            return new CatchOperation<object>(enumerator, exception =>
            {
                handler(exception);
                return null;
            });
        }

        public static IEnumerator<T> Catch<T>(IEnumerator<T> enumerator, Action<Exception> handler)
        {
            return new CatchOperation<T>(enumerator, exception =>
            {
                handler(exception);
                return null;
            });
        }

        public static IEnumerator<T> Catch<T>(IEnumerator<T> enumerator, Func<Exception, IEnumerator<T>> handler)
        {
            return new CatchOperation<T>(enumerator, handler);
        }

        /// <summary>
        /// An exception of the enumerator goes to the handler, whose value becomes the result. It
        /// takes value results only, so a handler giving null keeps to the form above.
        /// </summary>
        public static IEnumerator<T> Catch<T>(IEnumerator<T> enumerator, Func<Exception, T> handler) where T : struct
        {
            return new CatchOperation<T>(enumerator, exception => Yield(handler(exception)));
        }

        /// <summary>
        /// An exception of the enumerator goes to the handler and is thrown on.
        /// </summary>
        public static IEnumerator CatchAndThrow(IEnumerator enumerator, Action<Exception> handler)
        {
            return new CatchOperation<object>(enumerator, exception =>
            {
                handler(exception);
                throw exception;
            });
        }

        private static T ResultOf<T>(IEnumerator enumerator)
        {
            var typed = enumerator as IEnumerator<T>;
            var future = enumerator as Future<T>;
            return typed != null ? typed.Current : future != null ? future.Result : default(T);
        }

        private static IEnumerator<T> ToTyped<T>(IEnumerator enumerator)
        {
            return enumerator as IEnumerator<T> ?? new SequenceOperation<T>(enumerator, null);
        }
    }
}
