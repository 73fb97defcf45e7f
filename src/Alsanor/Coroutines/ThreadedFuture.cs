using System;
using System.Collections.Generic;
using System.Threading;

namespace Alsanor.Coroutines
{
    public static class ThreadedFuture
    {
        /// <summary>
        /// Each allowed cycle sleeps 10 ms, so the default of 100 gives the enumerator about one
        /// second.
        /// </summary>
        public static int MaxCycles = 100;
    }

    public class ThreadedFuture<T> : Future<T>
    {
        private int _frame;

        public ThreadedFuture(IEnumerator<T> enumerator, Action<Exception> errorHandler = null,
                              ICancellationToken cancellationToken = null)
            : base(enumerator, errorHandler, cancellationToken)
        {
        }

        public override Future<T> Start(object taskRunner)
        {
            _runner = taskRunner;
            // An enumerator that does not end within MaxCycles ends the future failed, with a
            // TimeoutException as its Error.
            var thread = new Thread(Run);
            thread.Start();
            _coroutine = thread;

            return this;
        }

        public override void Cancel()
        {
            // This only sets the flag and runs Cleanup. The worker thread keeps running.
            if (!IsCompleted)
            {
                IsCancelled = true;
                Cleanup();
            }
        }

        public override int GetFrame()
        {
            // This is a call counter, not an engine frame number. Each call advances it by one.
            return _frame++;
        }

        private void Run()
        {
            int trycount = ThreadedFuture.MaxCycles;
            ThreadedFuture<T> future = this;
            while (future.MoveNext() && trycount-- > 0)
            {
                Thread.Sleep(10);
            }

            if (future.MoveNext())
            {
                Error = new TimeoutException("Enumerator did not end in time");
                Done();
            }
        }
    }
}
