// Stand-in for the Promises library's Promise<T>: settles once with a value or an error and calls the handlers registered before or after.
using System;
using System.Collections.Generic;

namespace Promises
{
    public class Promise<T>
    {
        public delegate void Fulfilled(T value);

        public delegate void Failed(Exception error);

        private readonly List<Fulfilled> _onFulfilled = new List<Fulfilled>();
        private readonly List<Failed> _onFailed = new List<Failed>();

        public bool IsPending { get; private set; } = true;

        public T Value { get; private set; }

        public Exception Error { get; private set; }

        public void Resolve(T value)
        {
            if (!IsPending)
            {
                throw new InvalidOperationException("The promise is already settled.");
            }

            IsPending = false;
            Value = value;
            _onFulfilled.ForEach(handler => handler(value));
            Clear();
        }

        public void Reject(Exception error)
        {
            if (!IsPending)
            {
                throw new InvalidOperationException("The promise is already settled.");
            }

            IsPending = false;
            Error = error;
            _onFailed.ForEach(handler => handler(error));
            Clear();
        }

        public Promise<T> Then(Fulfilled onFulfilled, Failed onFailed = null)
        {
            if (IsPending)
            {
                _onFulfilled.Add(onFulfilled);
                if (onFailed != null)
                {
                    _onFailed.Add(onFailed);
                }
            }
            else if (Error == null)
            {
                onFulfilled(Value);
            }
            else if (onFailed != null)
            {
                onFailed(Error);
            }

            return this;
        }

        public Promise<T> Catch(Failed onFailed)
        {
            if (IsPending)
            {
                _onFailed.Add(onFailed);
            }
            else if (Error != null)
            {
                onFailed(Error);
            }

            return this;
        }

        private void Clear()
        {
            _onFulfilled.Clear();
            _onFailed.Clear();
        }
    }
}
