using System;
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

        private static void Fail()
        {
            throw new InvalidOperationException("inside the chain");
        }
    }
}
