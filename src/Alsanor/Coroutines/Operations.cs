/*
 * Three operations that the chain builders compose: one runs an enumerator and then a
 * continuation's enumerator, one ends with a value, and one swaps in a handler's enumerator after
 * an exception. Two of them step their work through a NestedEnumerator, so nested enumerators and
 * futures are run or awaited inside them and only other values reach Current. The typed Current is
 * the result, read by ResultOf once MoveNext has returned false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// Runs a first enumerator, then the enumerator made from it once it has ended (none when the
    /// continuation gives null). The result is the last enumerator's result.
    /// </summary>
    internal sealed class SequenceOperation<T> : AYieldOperation, IEnumerator<T>
    {
        /// <summary>
        /// Takes the first enumerator after it has ended, so the continuation can read that
        /// enumerator's result with ResultOf.
        /// </summary>
        private readonly Func<IEnumerator, IEnumerator> _continuation;
        private NestedEnumerator _running;
        /// <summary>
        /// Makes the continuation run at most once; after it, the end of the second enumerator ends
        /// the operation.
        /// </summary>
        private bool _continued;
        private T _result;

        public SequenceOperation(IEnumerator first, Func<IEnumerator, IEnumerator> continuation)
        {
            _running = new NestedEnumerator(first);
            _continuation = continuation;
        }

        T IEnumerator<T>.Current
        {
            get { return _result; }
        }

        public override bool MoveNext()
        {
            while (true)
            {
                if (_running.MoveNext())
                {
                    Current = _running.Current;
                    return true;
                }

                // A null continuation, as ToTyped gives, makes the operation just pass the first
                // enumerator's steps and result through.
                if (_continued || _continuation == null)
                {
                    _result = ResultOf<T>(_running.Root);
                    Current = null;
                    return false;
                }

                _continued = true;
                IEnumerator first = _running.Root;
                // The loop goes on, so the new enumerator's first step happens in this same
                // MoveNext call, with no empty frame in between.
                IEnumerator next = _continuation(first);
                _running = new NestedEnumerator(next);
                if (next == null)
                {
                    _result = ResultOf<T>(first);
                }
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Ends with a value; a value that is an engine yield instruction is yielded once first, so the
    /// runner waits for it.
    /// </summary>
    internal sealed class ValueOperation<T> : AYieldOperation, IEnumerator<T>, YieldSyncSupport
    {
        private readonly T _value;
        private bool _yielded;

        public ValueOperation(T value)
        {
            _value = value;
        }

        T IEnumerator<T>.Current
        {
            get { return _value; }
        }

        /// <summary>
        /// When this is true, MoveNext returns false on its first call and the typed Current
        /// already holds the value.
        /// </summary>
        public bool Probe()
        {
            return !IsInstruction();
        }

        public override bool MoveNext()
        {
            // A WaitForSeconds value is yielded on the first call, and the second call returns
            // false; a plain int returns false on the first call.
            if (_yielded || !IsInstruction())
            {
                return false;
            }

            _yielded = true;
            Current = _value;
            return true;
        }

        private bool IsInstruction()
        {
            return _value is UnityEngine.YieldInstruction || _value is IEnumerator;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Runs an enumerator; an exception it throws goes to the handler, and the enumerator the
    /// handler gives (if any) runs in its place.
    /// </summary>
    internal sealed class CatchOperation<T> : AYieldOperation, IEnumerator<T>
    {
        private readonly Func<Exception, IEnumerator> _handler;
        private NestedEnumerator _running;
        /// <summary>
        /// Only the first exception goes to the handler; an exception from the handler's enumerator
        /// is thrown on.
        /// </summary>
        private bool _caught;
        private T _result;

        public CatchOperation(IEnumerator enumerator, Func<Exception, IEnumerator> handler)
        {
            _running = new NestedEnumerator(enumerator);
            _handler = handler;
        }

        T IEnumerator<T>.Current
        {
            get { return _result; }
        }

        public override bool MoveNext()
        {
            while (true)
            {
                try
                {
                    if (_running.MoveNext())
                    {
                        Current = _running.Current;
                        return true;
                    }

                    // After a catch, Root is the handler's enumerator, so the result comes from
                    // it.
                    _result = ResultOf<T>(_running.Root);
                    Current = null;
                    return false;
                }
                catch (Exception exception)
                {
                    if (_caught)
                    {
                        throw;
                    }

                    _caught = true;
                    // A null from the handler gives an enumerator that ends at once, so the result
                    // is T's default.
                    _running = new NestedEnumerator(_handler(exception));
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
