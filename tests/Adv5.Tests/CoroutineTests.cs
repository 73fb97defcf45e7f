using System;
using System.Collections.Generic;
using System.Threading;
using Alsanor.Coroutines;
using UnityEngine;
using Xunit;

namespace Adv5.Tests
{
    public class CoroutineTests
    {
        [Fact]
        public void ChainRunsAcrossFramesToItsResult()
        {
            EngineLoop.Reset();
            float start = Time.time;
            Future<int> future = Coroutines.Empty()
                .ContinueWith(() => new WaitForSeconds(0.5f))
                .ContinueWith(() => 21)
                .ContinueWith(half => half * 2)
                .StartAndCatch();

            Assert.False(future.IsCompleted);
            Assert.True(EngineLoop.RunUntil(() => future.IsCompleted, 5f));
            Assert.Equal(42, future.Result);
            Assert.True(Time.time - start >= 0.5f);
        }

        [Fact]
        public void ExceptionInsideTheChainReachesCatch()
        {
            EngineLoop.Reset();
            Exception caught = null;
            bool ranAfterFailure = false;
            Future<object> future = Coroutines.Empty()
                .ContinueWith(() => new WaitForSeconds(0.1f))
                .ContinueWith(() => { Fail(); })
                .ContinueWith(() => { ranAfterFailure = true; })
                .Catch(exception => caught = exception)
                .Start();

            Assert.True(EngineLoop.RunUntil(() => future.IsCompleted, 5f));
            Assert.IsType<InvalidOperationException>(caught);
            Assert.False(ranAfterFailure);
            Assert.Null(future.Error);
        }

        [Fact]
        public void CatchRunsTheHandlersEnumeratorInPlaceAndItsResultIsTheResult()
        {
            EngineLoop.Reset();
            int attempts = 0;
            Future<string> future = Coroutines.Catch(
                    Coroutines.Empty().ContinueWith(() => Attempt(++attempts)),
                    exception => Coroutines.Empty().ContinueWith(() => Attempt(++attempts)))
                .StartAndCatch();

            Assert.True(EngineLoop.RunUntil(() => future.IsCompleted, 5f));
            Assert.Equal("attempt 2", future.Result);
            Assert.Null(future.Error);
        }

        [Fact]
        public void ADisposedFutureStopsItsChainAndItsAwaitEnds()
        {
            EngineLoop.Reset();
            bool ranOn = false;
            Future<object> future = Coroutines.Empty()
                .ContinueWith(() => new WaitForSeconds(1f))
                .ContinueWith(() => { ranOn = true; })
                .StartAndCatch();
            Future<object> awaiting = future.Await().StartAndCatch();

            EngineLoop.Step();
            future.SafeDispose();

            Assert.True(EngineLoop.RunUntil(() => awaiting.IsCompleted, 5f));
            EngineLoop.Run(2f);
            Assert.True(future.IsCancelled);
            Assert.False(ranOn);
        }

        [Fact]
        public void AThreadedFutureOutOfCyclesEndsFailedWithATimeout()
        {
            int maxCycles = ThreadedFuture.MaxCycles;
            ThreadedFuture.MaxCycles = 2;
            try
            {
                Future<int> future = new ThreadedFuture<int>(Endless()).Start(null);

                Assert.True(SpinWait.SpinUntil(() => future.IsCompleted, 5000));
                Assert.IsType<TimeoutException>(future.Error);
            }
            finally
            {
                ThreadedFuture.MaxCycles = maxCycles;
            }
        }

        private static IEnumerator<int> Endless()
        {
            while (true)
            {
                yield return 0;
            }
        }

        private static string Attempt(int number)
        {
            if (number < 2)
            {
                throw new TimeoutException("attempt " + number);
            }

            return "attempt " + number;
        }

        private static void Fail()
        {
            throw new InvalidOperationException("inside the chain");
        }
    }
}
