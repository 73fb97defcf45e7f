// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents that keep their listeners and call them on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        internal void Add(Delegate listener)
        {
            _listeners.Add(listener);
        }

        internal void Remove(Delegate listener)
        {
            // Only the last matching registration is removed here, while Unity removes every
            // registration of that listener.
            int index = _listeners.LastIndexOf(listener);
            if (index >= 0)
            {
                _listeners.RemoveAt(index);
            }
        }

        internal List<Delegate> Listeners()
        {
            return new List<Delegate>(_listeners);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in Listeners())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in Listeners())
            {
                listener(arg0);
            }
        }
    }
}
