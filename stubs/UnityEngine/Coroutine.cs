// Stand-in for Unity's coroutines and yield instructions: a coroutine steps its routine the Unity way on the EngineLoop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private object _waitingOn;
        private float _resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
        }

        internal IEnumerator Routine { get; }

        internal bool IsDone { get; private set; }

        internal bool WaitsForEndOfFrame
        {
            get { return _waitingOn is WaitForEndOfFrame; }
        }

        internal void Stop()
        {
            IsDone = true;
            if (_waitingOn is Coroutine child && child._isNested)
            {
                child.Stop();
            }
        }

        private bool _isNested;

        internal bool CanResume()
        {
            if (IsDone)
            {
                return false;
            }

            switch (_waitingOn)
            {
                case null:
                    return true;
                case WaitForSeconds _:
                    return Time.time >= _resumeTime;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= _resumeTime;
                case Coroutine other:
                    return other.IsDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            if (IsDone)
            {
                return;
            }

            bool moved;
            try
            {
                moved = Routine.MoveNext();
            }
            catch (Exception e)
            {
                Finish();
                Debug.LogException(e);
                return;
            }

            if (!moved)
            {
                Finish();
                return;
            }

            object current = Routine.Current;
            _waitingOn = null;
            switch (current)
            {
                case WaitForSeconds wait:
                    _waitingOn = wait;
                    _resumeTime = Time.time + wait.Seconds;
                    break;
                case WaitForSecondsRealtime realtime:
                    _waitingOn = realtime;
                    _resumeTime = Time.realtimeSinceStartup + realtime.waitTime;
                    break;
                case Coroutine _:
                case AsyncOperation _:
                case WaitForEndOfFrame _:
                    _waitingOn = current;
                    break;
                case IEnumerator nested:
                    var child = new Coroutine(_owner, nested) { _isNested = true };
                    _owner._coroutines.Add(child);
                    _waitingOn = child;
                    child.Step();
                    break;
            }
        }

        private void Finish()
        {
            IsDone = true;
            _owner._coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                {
                    _until = Time.realtimeSinceStartup + waitTime;
                }

                if (Time.realtimeSinceStartup < _until)
                {
                    return true;
                }

                _until = -1f;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handler = _completed;
            _completed = null;
            handler?.Invoke(this);
        }
    }
}
