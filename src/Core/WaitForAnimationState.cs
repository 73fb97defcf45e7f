using System;
using System.Collections;
using System.Collections.Generic;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Turns the indexed events of an animation into states of the enum T (an event with index i
    /// reports the state whose value is i). Await(state) ends once that state has been reported
    /// since creation or the last Reset; the initial state counts as reported, so awaiting it ends
    /// at once.
    /// </summary>
    public class WaitForAnimationState<T> : IDisposable where T : struct
    {
        private readonly AnimationEventDispatcher dispatcher;
        private readonly T initialState;
        private readonly HashSet<T> reachedStates = new HashSet<T>();

        public WaitForAnimationState(AnimationEventDispatcher dispatcher, T initialState)
        {
            this.dispatcher = dispatcher;
            this.initialState = initialState;
            Reset();
            dispatcher.OnIndexedAction += OnIndexedAction;
        }

        public IEnumerator Await(T state)
        {
            while (!reachedStates.Contains(state))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Forgets the states reported so far and starts again from the initial state.
        /// </summary>
        public void Reset()
        {
            reachedStates.Clear();
            reachedStates.Add(initialState);
        }

        public void Dispose()
        {
            dispatcher.OnIndexedAction -= OnIndexedAction;
        }

        private void OnIndexedAction(int index)
        {
            reachedStates.Add((T) Enum.ToObject(typeof(T), index));
        }
    }
}
