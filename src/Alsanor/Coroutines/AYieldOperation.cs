using System;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    /// <summary>
    /// The base of the library's own operations. An operation runs the enumerators it is made of
    /// with their nested enumerators itself, so that an exception anywhere in them passes through
    /// it, and hands out only the engine's yield instructions.
    /// </summary>
    public abstract class AYieldOperation : IEnumerator, CallInfoProvider
    {
        public object Current { get; protected set; }

        public abstract bool MoveNext();

        public void Reset()
        {
            throw new NotSupportedException("Operations run once");
        }

        public string GetCallInfo()
        {
            return null;
        }

        /// <summary>
        /// The result of an enumerator that has ended: the Current of an IEnumerator of T, else the
        /// default.
        /// </summary>
        protected static T ResultOf<T>(IEnumerator enumerator)
        {
            var typed = enumerator as IEnumerator<T>;
            if (typed != null)
            {
                return typed.Current;
            }

            var future = enumerator as Future<T>;
            if (future != null)
            {
                return future.Result;
            }

            return enumerator is T ? (T) (object) enumerator : default(T);
        }
    }

    /// <summary>
    /// Runs an enumerator and the enumerators it yields, depth first, and hands out the rest of
    /// what they yield. A future, given or yielded, is awaited, not stepped: its runner steps it.
    /// </summary>
    public sealed class NestedEnumerator : IEnumerator
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();

        public NestedEnumerator(IEnumerator root)
        {
            Root = root;
            if (root != null)
            {
                _stack.Push(root is Future ? ((Future) root).AwaitCompletion() : root);
            }
        }

        public IEnumerator Root { get; private set; }

        public object Current { get; private set; }

        public bool MoveNext()
        {
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    continue;
                }

                object current = top.Current;
                var future = current as Future;
                if (future != null)
                {
                    _stack.Push(future.AwaitCompletion());
                    continue;
                }

                var nested = current as IEnumerator;
                if (nested != null)
                {
                    _stack.Push(nested);
                    continue;
                }

                Current = current;
                return true;
            }

            Current = null;
            return false;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }
    }
}
