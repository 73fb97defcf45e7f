using System;
using System.Collections;
using System.Collections.Generic;
using Alsanor.Coroutines.Internal;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// A started operation: it runs on a runner, and can be awaited or cancelled.
    /// </summary>
    public abstract class Future : IEnumerator
    {
        /// <summary>
        /// When set, an operation that can tell it ends at once is not started as a coroutine.
        /// </summary>
        public static bool UseProbing;

        public bool IsCompleted { get; protected set; }

        public bool IsCancelled { get; protected set; }

        /// <summary>
        /// The exception the operation ended with, or null.
        /// </summary>
        public Exception Error { get; protected set; }

        public object Current { get; protected set; }

        public abstract bool MoveNext();

        public void Reset()
        {
            throw new NotSupportedException("Futures run once");
        }

        public abstract void Cancel();

        /// <summary>
        /// Waits until the future is completed or cancelled; rethrows the exception it ended with.
        /// </summary>
        public IEnumerator AwaitCompletion()
        {
            while (!IsCompleted && !IsCancelled)
            {
                yield return null;
            }

            if (Error != null)
            {
                throw Error;
            }
        }
    }

    public abstract class Future<T> : Future
    {
        protected IEnumerator<T> _enumerator;
        protected object _runner;
        protected object _coroutine;
        protected T _result;

        private readonly Action<Exception> _errorHandler;
        private readonly ICancellationToken _cancellationToken;
        private NestedEnumerator _nested;

        protected Future(IEnumerator<T> enumerator, Action<Exception> errorHandler, ICancellationToken cancellationToken)
        {
            _enumerator = enumerator;
            _errorHandler = errorHandler;
            _cancellationToken = cancellationToken;
            _nested = new NestedEnumerator(enumerator);
        }

        public T Result { get; protected set; }

        public abstract Future<T> Start(object taskRunner);

        /// <summary>
        /// The frame the future runs in, for its runner's bookkeeping.
        /// </summary>
        public abstract int GetFrame();

        public override bool MoveNext()
        {
            if (IsCompleted || IsCancelled)
            {
                return false;
            }

            if (_cancellationToken != null && _cancellationToken.IsCanceled)
            {
                Cancel();
                return false;
            }

            try
            {
                if (_nested.MoveNext())
                {
                    Current = _nested.Current;
                    return true;
                }
            }
            catch (Exception exception)
            {
                Error = exception;
                Done();
                if (_errorHandler == null)
                {
                    throw;
                }

                _errorHandler(exception);
                return false;
            }

            _result = _enumerator == null ? _result : _enumerator.Current;
            Result = _result;
            Done();
            return false;
        }

        /// <summary>
        /// Waits for the future and ends with its result; rethrows the exception it ended with.
        /// </summary>
        public IEnumerator<T> Await()
        {
            return new Awaiter(this);
        }

        protected void Done()
        {
            IsCompleted = true;
            Tracer.Trace("Future done: {0}", GetType().Name);
            Cleanup();
        }

        protected void Cleanup()
        {
            _nested = new NestedEnumerator(null);
            _coroutine = null;
        }

        private sealed class Awaiter : AYieldOperation, IEnumerator<T>
        {
            private readonly Future<T> _future;

            public Awaiter(Future<T> future)
            {
                _future = future;
            }

            T IEnumerator<T>.Current
            {
                get { return _future.Result; }
            }

            public override bool MoveNext()
            {
                if (!_future.IsCompleted && !_future.IsCancelled)
                {
                    Current = null;
                    return true;
                }

                if (_future.Error != null)
                {
                    throw _future.Error;
                }

                return false;
            }

            public void Dispose()
            {
            }
        }
    }
}
