/*
 * Runs a Future<T> on Unity's coroutine scheduler. Start hands the future itself, as an
 * enumerator, to the MonoBehaviour given as task runner, and keeps that runner and the returned
 * Coroutine so that Cancel can stop it later. When probing is on, an enumerator that supports
 * synchronous yields and whose Probe returns true is completed at once from its Current value, and
 * no coroutine is started. Frames are counted with Unity's global frame counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Coroutines.Internal;

namespace Alsanor.Coroutines
{
    public class CoroutineFuture<T> : Future<T>
    {
        public CoroutineFuture(IEnumerator<T> enumerator, Action<Exception> errorHandler = null,
                               ICancellationToken cancellationToken = null)
            : base(enumerator, errorHandler, cancellationToken)
        {
        }

        /// <summary>
        /// Builds a future that is already complete when constructed, with no enumerator, error
        /// handler or cancellation token.
        /// </summary>
        public CoroutineFuture(T result)
            : base(null, null, null)
        {
            _result = result;
            Result = _result;
            Done();
        }

        public override Future<T> Start(object taskRunner)
        {
            if (Future.UseProbing)
            {
                var yieldSyncSupport = _enumerator as YieldSyncSupport;
                if (yieldSyncSupport != null && yieldSyncSupport.Probe())
                {
                    _result = _enumerator.Current;
                    Result = _result;
                    Done();
                    return this;
                }
            }

            _runner = taskRunner;
            // The cast throws InvalidCastException if the runner is not a MonoBehaviour.
            _coroutine = ((MonoBehaviour) _runner).StartCoroutine(this);

            return this;
        }

        public override void Cancel()
        {
            if (!IsCompleted)
            {
                IsCancelled = true;

                var behaviour = _runner as MonoBehaviour;
                var coroutine = (Coroutine) _coroutine;

                // A future that was never handed to a runner has no MonoBehaviour or Coroutine, so
                // it goes straight to Cleanup.
                if (behaviour != null && coroutine != null)
                {
                    Alsanor.Utils.Log.Debug("Cancel coroutine");
                    behaviour.StopCoroutine(coroutine);
                }

                Cleanup();
            }
        }

        public override int GetFrame()
        {
            return Time.frameCount;
        }
    }
}
